/*
 * Serializable item that is either an image or a text, tagged by mediaType. The single-value
 * constructors set the tag themselves; the three-argument one takes it as given.
 */
using System;
using UnityEngine;

[Serializable]
public class MixedMedia
{
    public enum MediaType
    {
        Image,
        Text
    }

    public MediaType mediaType;
    public Sprite sprite;
    public string text;

    public MixedMedia(Sprite sprite)
    {
        mediaType = MediaType.Image;
        this.sprite = sprite;
    }

    public MixedMedia(string text)
    {
        mediaType = MediaType.Text;
        this.text = text;
    }

    public MixedMedia(Sprite sprite, string text, MediaType mediaType)
    {
        this.sprite = sprite;
        this.text = text;
        this.mediaType = mediaType;
    }
}
