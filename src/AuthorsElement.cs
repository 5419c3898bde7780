/*
 * Plain data for one authors entry; languages start empty, not null.
 */
using UnityEngine;

public class AuthorsElement
{
	public string type;
	public string value;
	public string languages = string.Empty;
}
