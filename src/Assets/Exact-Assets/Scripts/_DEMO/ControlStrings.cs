using UnityEngine;
using UnityEngine.UI;
using Rewired;

//***DEPRECIATED***

public class ControlStrings : MonoBehaviour
{
}
