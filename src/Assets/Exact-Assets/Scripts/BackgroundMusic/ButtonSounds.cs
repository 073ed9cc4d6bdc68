/*
 * Plays interface sounds for one button. Pointer hover and keyboard or gamepad selection both play
 * sfxOnSelect, and a click plays sfxOnClick. Every sound needs a Preloader instance that exists
 * and is not active, so buttons stay silent while it runs or when no Preloader is present.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//so that users can hear if they are hovering/selecting over a button
//stick this on EACH button
public class ButtonSounds : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{
	public AudioSource audioSource;
    public AudioClip sfxOnSelect;
    public AudioClip sfxOnClick;

    private void Awake()
	{
        // Click sounds are hooked up only when a Button sits on this object; hover and select
        // sounds work without one.
        var buttonComponent = GetComponent<Button>();
         if(buttonComponent != null)
        {
            buttonComponent.onClick.AddListener(OnClick);
        }
    }     

    public void OnPointerEnter(PointerEventData eventData)
	{
		if (sfxOnSelect != null)
		{
			if (Preloader.Instance != null)
			{
				if (!Preloader.Instance.isActive)
				{
                    // PlayOneShot lets quick repeated hovers overlap instead of cutting each other
                    // off.
                    audioSource.PlayOneShot(sfxOnSelect);
                }
            }
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
        if (sfxOnSelect != null)
        {
			if (Preloader.Instance != null)
			{
				if (!Preloader.Instance.isActive)
				{
                    audioSource.PlayOneShot(sfxOnSelect);
                }
			}
        }
    }

    public void OnClick()
    {
        if (sfxOnClick != null)
        {
            if (Preloader.Instance != null)
            {
                if (!Preloader.Instance.isActive)
                {
                    audioSource.PlayOneShot(sfxOnClick);
                }
            }
        }
    }
}
