/*
 * Sets an Image's sprite to the one listed under a given key, and finds the Image on this
 * GameObject when none is wired.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views
{
  // Swaps the sprite of one Image among named sprites.
  public sealed class ImageSet : MonoBehaviour
  {
    [Serializable]
    public class Entry
    {
      public string key;
      public Sprite sprite;
    }

    public Image m_image;
    public Entry[] m_images = new Entry[0];

    public void SetImage(string key)
    {
      if (m_image == null)
        m_image = GetComponent<Image>();
      foreach (var entry in m_images)
      {
        // The first matching entry wins; an unknown key changes nothing.
        if (entry.key == key)
        {
          m_image.sprite = entry.sprite;
          return;
        }
      }
    }
  }
}
