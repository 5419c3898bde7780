/*
 * Holds the three rich-text fields of a challenge row: name, status and score.
 */
using UnityEngine;

public class ChallengeRowView : MonoBehaviour {

	public IconsRichText Name;
	public IconsRichText Status;
	public IconsRichText Score;
}
