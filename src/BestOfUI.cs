/*
 * Builds the two rows of round-win orbs and marks orbs as won. Initialize takes its parents, name
 * labels and prefabs from GameMain.Interface, sets the names from the session's mech profiles, and
 * creates winsNeeded orbs per player. It replaces both lists, so it must run before ActivateOrb.
 * ActivateOrb takes a zero-based orb index and a player of 1 or 2; any other player value does
 * nothing.
 */
using System.Collections.Generic; 
using UnityEngine; 
using UnityEngine.UI;

public class BestOfUI : MonoBehaviour 
{ 
	public GameObject prefabWinOrb; 
	public GameObject prefabWinOrbInverse;

	public RectTransform p1Orb_Parent; 
	public RectTransform p2Orb_Parent; 

	public List<GameObject> p1Orbs; 
	public List<GameObject> p2Orbs; 

	public Text p1Name;
	public Text p2Name; 



	public void Initialize(int winsNeeded) 
	{ 
		p1Orbs = new List<GameObject>(); 
		p2Orbs = new List<GameObject>(); 

		p1Orb_Parent = GameMain.Interface.player1OrbHolder; 
		p2Orb_Parent = GameMain.Interface.player2OrbHolder; 

		p1Name = GameMain.Interface.player1_name;
		p2Name = GameMain.Interface.player2_name;

		p1Name.text = GameSession.Instance.GetMechProfile(1).name;
		p2Name.text = GameSession.Instance.GetMechProfile(2).name;

		prefabWinOrb = GameMain.Interface.roundOrbPrefab; 
		prefabWinOrbInverse = GameMain.Interface.roundOrbInversePrefab;
		CreateP1Orbs (winsNeeded); 
		CreateP2Orbs (winsNeeded); 
	} 

	void CreateP1Orbs(int winsNeeded) 
	{ 
		for (int i = 0; i < winsNeeded; i++) 
		{ 
			p1Orbs.Add (Instantiate (prefabWinOrb, p1Orb_Parent)) ; 
			p1Orbs [i].SetActive (true); 
			// Each new player 1 orb moves to the front of its parent, so orb 0 ends up last in
			// sibling order; player 2 orbs are appended, so their orb 0 stays first and the two
			// rows mirror each other.
			p1Orbs [i].transform.SetAsFirstSibling ();
		} 
	} 

	void CreateP2Orbs(int winsNeeded) 
	{ 
		for (int i = 0; i < winsNeeded; i++) 
		{ 
			p2Orbs.Add (Instantiate (prefabWinOrbInverse, p2Orb_Parent)) ; 
			p2Orbs [i].SetActive (true); 
			p2Orbs [i].transform.SetAsLastSibling ();
		} 
	} 

	public void ActivateOrb(int orbIndex, int player)
	{
		switch (player) 
		{
		case 1: 
			// An index at or beyond winsNeeded would be out of range for the list.
			p1Orbs [orbIndex].GetComponent<BestOfRoundOrb> ().SetAsWin (); 
			break; 

		case 2: 
			p2Orbs [orbIndex].GetComponent<BestOfRoundOrb> ().SetAsWin (); 
			break; 

		} 
	} 
}
