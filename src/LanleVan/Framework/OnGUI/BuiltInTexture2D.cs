/*
 * Builds a texture from base64-encoded image bytes and converts implicitly to Texture2D.
 */
using UnityEngine;
using System;

namespace LanleVan.Framework.OnGUI
{
   public class BuiltInTexture2D
   {
      private Texture2D texture;
      private string base64encodedTexture;

      public BuiltInTexture2D(string base64encodedTexture)
      {
         this.base64encodedTexture = base64encodedTexture;
         CreateTexture();
      }

      private void CreateTexture()
      {
         // LoadImage resizes the texture to the decoded image, so the starting 1x1 size does not
         // matter.
         texture = new Texture2D(1,1);
         texture.LoadImage(Convert.FromBase64String(base64encodedTexture));
      }

      public static implicit operator Texture2D (BuiltInTexture2D t)
      {
         // Rebuilds from the stored string when the texture reads as null, such as after Unity has
         // destroyed it.
         if( t.texture == null )
            t.CreateTexture();

         return t.texture;
      }
   }
}
