/*
 * Stores one color and pushes it to every ColorizerPart in colorParts. InitColor sets the color,
 * and ColorEveryone reapplies the stored one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerColorizer : MonoBehaviour
{
    public List<ColorizerPart> colorParts;

    private Color color;
	
    public void InitColor(Color color)
    {
        this.color = color;
        ColorEveryone();
    }
	
    public void NetworkColor()
    {
    }
	
    public void ColorEveryone()
    {
        for (int i = 0; i < colorParts.Count; i++)
        {
            colorParts[i].Colorize(color);
        }
    }
}
