/*
 * Maps a UI input source's start and cancel events to an accept button and a back button. On
 * cancel, it first hides one set of objects and then shows another. Its event handlers are
 * attached only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickUINavigator : MonoBehaviour 
{
	[SerializeField] private Button acceptButton;
	[SerializeField] private Button backButton;
	[SerializeField] private PlayerInputUI inputUI;

	[SerializeField] private GameObject[] open_OnCancel;
	[SerializeField] private GameObject[] close_OnCancel;

	private bool isSubscribed = false;

	private void Start()
	{
		// Start and the first OnEnable both call Subscribe, and the isSubscribed flag keeps the
		// handlers from being added twice.
		Subscribe();
	}

	private void OnEnable()
	{
		Subscribe();
	}

	private void OnDisable()
	{
		Unsubscribe();
	}

	private void Subscribe()
	{
		if( !isSubscribed )
		{
			isSubscribed = true;
			inputUI.onStart += OnAccept;
			inputUI.onCancel += OnCancel;
		}
	}

	private void Unsubscribe()
	{
		if( isSubscribed )
		{
			isSubscribed = false;
			inputUI.onStart -= OnAccept;
			inputUI.onCancel -= OnCancel;
		}
	}

	public void OnAccept()
	{
		if( acceptButton != null )
		{
			acceptButton.onClick.Invoke();
		}
	}

	public void OnCancel()
	{
		// Hiding runs before showing, so an object listed in both arrays ends up active.
		for( int i = 0; i < close_OnCancel.Length; ++i )
		{
			close_OnCancel[i].SetActive( false );
		}

		for( int i = 0; i < open_OnCancel.Length; ++i )
		{
			open_OnCancel[i].SetActive( true );
		}

		// The back button's click runs after the objects are switched, so its listeners see the
		// new states.
		if( backButton != null )
		{
			backButton.onClick.Invoke();
		}
	}
}
