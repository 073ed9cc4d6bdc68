/*
 * Shows the versus screen, then loads the map scene after duration seconds. Name slot i shows
 * player i+1's mech in upper case, or stays blank without a profile. The map name is also shown in
 * upper case.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenePreGame : MonoBehaviour
{
	[Header("Versus")]
	public Text[] mechNames;
	public Text mapName;
	public float duration = 3f;

	void Start()
	{
		GameSession session = GameSession.Instance;

		for(int i = 0; i < mechNames.Length; i++)
		{
			MechProfile profile = session.GetMechProfile(i + 1);
			mechNames[i].text = profile != null ? profile.name.ToUpper() : string.Empty;
		}
		mapName.text = session.mapData.displayName.ToUpper();

		Invoke("LoadMap", duration);
	}

	void LoadMap()
	{
		// the loading screen still fading out would ignore the request
		if(Preloader.Instance.isLoadingScene)
		{
			Invoke("LoadMap", 0.1f);
			return;
		}

		Preloader.Instance.LoadScene(GameSession.Instance.mapScene, true);
	}
}
