/*
 * Asset holding a sprite list; FindByName returns the first sprite whose name equals the given
 * name plus Postfix, or null if none matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ResourceLinker")]
public class ResourcesLinker : ScriptableObject
{
	public List<Sprite> Sprites;
	public string Postfix;

	public Sprite FindByName(string name)
	{
		return Sprites.Find(s =>
		s.name.Equals(name + Postfix));
	}
}
