/*
 * Holds the UI references for one player's results row, plus the PhotonPlayer it shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsBar : MonoBehaviour 
{
	public Image playerBg;
	public Text name;
	public Text aim;
	public Text killStreak;
	public Text kills;
	public Text deaths;
	public Text credits;
	public Text xp;

	public Button ready;
	public GameObject imageReady;

	public PhotonPlayer player;
}
