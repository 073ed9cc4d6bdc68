using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Keeps a slider and a text field in step.
/// </summary>
public class SliderInputFieldCombo : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	public Slider slider;
	public InputField inputField;
	public float incrementValue = 10.0f;
	public bool useWholeNumbers = false;
	public bool useRawValue = false;
	public PlayerInputUI playerInput;

	public Action<float> onChangeValue;

	private void Start()
	{
		//Register listener for events on UI elements
		slider.onValueChanged.AddListener( OnSliderValueChanged );
		inputField.onEndEdit.AddListener( OnInputFieldValueChanged );
	}

	public void SetValue( float val )
	{
		//Change UI elements to match this new value
		//Call this from outside so you are not registering listeners on slider or inputfield twice
		//Called when we need to manually set values. EX: When we pick a preset that changes all the values
		slider.value = val;
		// With useWholeNumbers the text shows the value times 100: 0.35 becomes "35". useRawValue
		// then replaces it with "0.35".
		inputField.text = useWholeNumbers ? FormatWholeNumber( val ) : FormatValue( val );

		if( useRawValue )
		{
			inputField.text = To2DecimalString( val );
		}

		// Setting slider.value also fires OnSliderValueChanged when the value changes, so
		// onChangeValue can be called twice.
		OnChangeValue();
	}

	private void OnSliderValueChanged( float val )
	{
		//Called when we manually change the slider
		inputField.text = useWholeNumbers ? FormatWholeNumber( val ) : FormatValue( val );

		if( useRawValue )
		{
			inputField.text = To2DecimalString( val );
		}

		OnChangeValue();
	}

	private void OnInputFieldValueChanged( string val )
	{
		//called when we manually type into the input field
		float value = 0;

		// Empty or unparsable text gives 0, which is then clamped to the slider's minimum.
		if( val.Length > 0 ) 
		{
			float.TryParse( val, out value );
		}

		// This extra check is necessary to make sure the slider value and input 
		// are the same after we translate from whole numbers
		if( useWholeNumbers )
		{
			// Clamped in the scaled range: typing 35 on a 0–1 slider sets 0.35.
			value = Mathf.Clamp( value, slider.minValue * 100, slider.maxValue * 100 );
			slider.value = ( value / 100.0f );
			inputField.text = FormatRaw( value );
		}
		else
		{
			value = Mathf.Clamp( value, slider.minValue, slider.maxValue );
			slider.value = value;
			inputField.text = FormatValue( value );
		}

		if( useRawValue )
		{
			Debug.Log("Use Raw Value");
			inputField.text = To2DecimalString( value );
			slider.value = value;
		}

		OnChangeValue();
	}

	void OnChangeValue()
	{
		if( onChangeValue != null ) 
		{
			onChangeValue.Invoke( slider.value );
		}
	}

	private string FormatValue( float val )
	{
		float value = Mathf.Clamp( val, slider.minValue, slider.maxValue );
		// One decimal place: 3.14159 gives "3.1".
		return string.Format("{0:F1}", value );
	}

	private string FormatWholeNumber( float val )
	{
		float value = Mathf.Clamp( ( val * 100.0f ), ( slider.minValue * 100 ), ( slider.maxValue * 100 ) );
		return string.Format("{0:0}", value );
	}

	private string FormatRaw( float val )
	{
		return string.Format( "{0:0}", val );
	}

	private void IncreaseValue()
	{
		// The slider clamps to its own range, and its change event updates the text.
		slider.value = slider.value + incrementValue;
	}

	private void DecreaseValue()
	{
		slider.value = slider.value - incrementValue;
	}

	private void Subscribe()
	{
		// Unsubscribing first stops repeated selects from stacking handlers.
		Unsubscribe();

		if( playerInput != null )
		{
			playerInput.onMoveLeft += DecreaseValue;
			playerInput.onMoveRight += IncreaseValue;
		}
	}

	private void Unsubscribe()
	{
		if( playerInput != null )
		{
			playerInput.onMoveLeft -= DecreaseValue;
			playerInput.onMoveRight -= IncreaseValue;
		}
	}

	public void OnSelect( BaseEventData eventData )
	{
		Subscribe();
	}

	public void OnDeselect( BaseEventData eventData )
	{
		Unsubscribe();
	}

	string To2DecimalString( float input )
	{
		string valueString = string.Empty;

		valueString = input.ToString("F2");

		return valueString;
	}
}
