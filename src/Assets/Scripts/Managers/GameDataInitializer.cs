/*
 * Sets up localization, then instantiates each assigned global prefab in a fixed order, skipping
 * any left unassigned.
 */
using UnityEngine;

public class GameDataInitializer : MonoBehaviour 
{
	[Header("Prefabs")]
	public GameObject gameDataPrefab;
	public GameObject rewiredPrefab;
	public GameObject bgmPrefab;
	public GameObject disclaimerPrefab;
	
	public void Initialize()
	{
		InstantiatePrefabs();
	}
	
	private void InstantiatePrefabs()
	{
		// Runs first so localization is ready before any prefab is created.
		LocalizationManager.Initialize();
		
		if(gameDataPrefab != null)
		{
			Instantiate(gameDataPrefab);
		}
		if(rewiredPrefab != null)
		{
			Instantiate(rewiredPrefab);
		}
		if(bgmPrefab != null)
		{
			Instantiate(bgmPrefab);
		}
		if(disclaimerPrefab != null)
		{
			Instantiate(disclaimerPrefab);
		}
	}
}
