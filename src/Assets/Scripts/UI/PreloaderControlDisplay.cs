/*
 * Works out which control layout is most common among players 1 to 4 from GameSession and shows
 * the matching control image plus a marker for each player on that layout. When the winner is
 * "Keyboard", including when no GameSession exists and the result stays at its default, the whole
 * control display is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreloaderControlDisplay : MonoBehaviour 
{
	public GameObject controlRoot;
	public GameObject[] controlDisplay;
	public GameObject[] controlUsers;
	public string[] controlNames;

	void OnEnable()
	{
		// output controlDisplay base on controlRoot, Keyboard is not an active control so don't show button
		string mostUsedLayout = GetMostUsedLayout();

		if( mostUsedLayout == "Keyboard" )
		{
			controlRoot.SetActive( false );
		}
		else
		{
			controlRoot.SetActive( true );

			// takes array of strings 
			for( int i = 0; i < controlNames.Length; ++i )
			{
				if( controlNames[i] == mostUsedLayout)
				{
					controlDisplay[i].SetActive( true );
				}
				else
				{
					controlDisplay[i].SetActive( false );
				}
			}

			// controlUsers are player cursors for each control
			if( GameSession.Instance != null )
			{
				// Players are numbered from 1, so slot i shows player i + 1; controlUsers needs at
				// least four entries.
				for( int i = 0; i < 4; ++i )
				{
					int playerId = i + 1;
					string controlName = GameSession.Instance.GetControlLayout( playerId );

					if( controlName == mostUsedLayout )
					{
						controlUsers[i].SetActive( true );
					}
					else
					{
						controlUsers[i].SetActive( false );
					}
				}
			}
		}
	}

	string GetMostUsedLayout()
	{		
		int highestCount = 0;
		// "Keyboard" with a count of 0 is the fallback, kept when no name has a count above 0.
		string mostUsedString = "Keyboard";

		foreach( string str in controlNames )
		{
			int count = GetCount( str );

			// A strict greater-than keeps the earlier name on a tie: if names "A" and "B" both
			// return 2, "A" wins.
			if( count > highestCount )
			{
				highestCount = count;
				mostUsedString = str;
			}
		}

		return mostUsedString;
	}

	int GetCount( string layout )
	{
		// The dictionary is rebuilt from all four players on every call, once for each name
		// checked.
		Dictionary<string, int> controlCounts = new Dictionary<string, int>();

		if( GameSession.Instance != null )
		{
			for( int i = 1; i <= 4; ++i )
			{
				string controlName = GameSession.Instance.GetControlLayout( i );

				controlCounts.TryAddValue( controlName, 1 );
			}
		}

		if( controlCounts.ContainsKey( layout ) )
		{
			return controlCounts[layout];
		}
		else
		{
			// A layout that no player reported counts as 0.
			return 0;
		}
	}
}
