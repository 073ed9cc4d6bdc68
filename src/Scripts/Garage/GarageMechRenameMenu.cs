/*
 * Drives the rename screen: Show copies the mech's current name into a working string, and
 * characters are then added or removed one at a time, with the input field showing the result in
 * upper case. The input scheme is chosen from the last active Rewired controller. A joystick gets
 * the on-screen keyboard, with the select input deleting characters, while other controllers get
 * plain buttons, and submit also accepts the name. Accept and cancel are routed to the matching
 * buttons' click events.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageMechRenameMenu : MonoBehaviour
{
    public GarageMechPreview mechPreview;
    public GameObject panelKeyboard;
    public GameObject panelButtons;
    public PlayerInputUI playerInput;

    [Header("User Interface")]
    public InputField nameInput;
    public Button buttonAccept;
    public Button buttonCancel;
    public GameObject firstSelected;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip sfxDeleteChar;

    /// <summary>
    /// Working copy of the name in its typed case; the input field only ever shows the upper-case
    /// version.
    /// </summary>
    private string tempName;
    /// <summary>
    /// Remembers which handler set was attached, so Unsubscribe removes the same set even if the
    /// active controller changes while the menu is open.
    /// </summary>
    private bool subscribedJoystick;
    public bool isActive;

    public void Show()
    {
        isActive = true;

        tempName = mechPreview.targetProfile.name;
        this.gameObject.SetActive(true);
        Subscribe();

        if (Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Joystick)
        {
            panelKeyboard.SetActive(true);
            panelButtons.SetActive(false);
            // Only the joystick path selects a first key, deferred to the end of the frame.
            StartCoroutine(OnSelectButton(firstSelected));
        }
        else
        {
            panelKeyboard.SetActive(false);
            panelButtons.SetActive(true);
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        Unsubscribe();
        isActive = false;
    }

    public void AddCharacter(string character)
    {
        // Once the name reaches the input field's character limit, further characters are dropped;
        // with a limit of 12 and a 12-character name nothing is appended.
        if (tempName.Length < nameInput.characterLimit)
        {
            tempName += character;
            nameInput.text = tempName.ToUpper();
        }
    }

    public void RemoveCharacter()
    {
        // The delete sound plays even when there is nothing left to delete.
        if (audioSource != null)
        {
            audioSource.PlayOneShot(sfxDeleteChar);
        }

        if (tempName.Length > 0)
        {
            Debug.Log("OnRemoveCharacter:" + Time.time);
            tempName = tempName.Substring(0, tempName.Length - 1);
            nameInput.text = tempName.ToUpper();
        }
        else
        {
            Debug.Log("OnRemoveCharacterEmpty:" + Time.time);
            tempName = string.Empty;
            nameInput.text = string.Empty;
        }
    }


    /// <summary>
    /// Changes only the displayed text; tempName is not touched.
    /// </summary>
    public void SetName(string name)
    {
        nameInput.text = name.ToUpper();
    }

    private void Subscribe()
    {
        subscribedJoystick = Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Joystick;
        if (subscribedJoystick)
        {
            playerInput.onSelect += RemoveCharacter;
            // The method group creates a delegate bound to that button's onClick event, and since
            // delegate equality compares target and method, the matching -= in Unsubscribe removes
            // it.
            playerInput.onCancel += buttonCancel.onClick.Invoke;
            playerInput.onStart += buttonAccept.onClick.Invoke;
        }
        else
        {
            playerInput.onCancel += buttonCancel.onClick.Invoke;
            playerInput.onStart += buttonAccept.onClick.Invoke;
            playerInput.onSubmit += buttonAccept.onClick.Invoke;
        }
    }

    private void Unsubscribe()
    {
        if (subscribedJoystick)
        {
            playerInput.onSelect -= RemoveCharacter;
            playerInput.onCancel -= buttonCancel.onClick.Invoke;
            playerInput.onStart -= buttonAccept.onClick.Invoke;
        }
        else
        {
            playerInput.onCancel -= buttonCancel.onClick.Invoke;
            playerInput.onStart -= buttonAccept.onClick.Invoke;
            playerInput.onSubmit -= buttonAccept.onClick.Invoke;
        }
    }

    private IEnumerator OnSelectButton(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
    }
}
