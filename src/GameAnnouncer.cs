/*
 * Plays announcer voice lines through one AudioSource. Each Callout method fires its clip with
 * PlayOneShot, so callouts made close together overlap instead of cutting each other off;
 * Initialize does nothing.
 */
using UnityEngine;

public class GameAnnouncer:MonoBehaviour 
{ 
	public AudioSource source; 
	public AudioClip readyVO; 
	public AudioClip goVO; 
	public AudioClip drawVO; 
	public AudioClip matchVO;
	public AudioClip rektVO;
	public AudioClip timeUpVO; 

	public void Initialize()
	{
	}
	
	public void CalloutReady()
	{
		source.PlayOneShot (readyVO);
	} 

	public void CalloutGo()
	{
		source.PlayOneShot (goVO); 

	} 

	public void CalloutRekt() 
	{ 
		source.PlayOneShot (rektVO);
	} 

	public void CalloutMatch() 
	{ 
		source.PlayOneShot (matchVO);
	} 

	public void CalloutDraw() 
	{ 
		source.PlayOneShot (drawVO);

	} 

	public void CalloutTimeUp() 
	{ 
		source.PlayOneShot (timeUpVO); 
	} 
}
