/*
 * Counts references without ever going below zero.
 */
using UnityEngine;

namespace LanleVan.Framework.Lock
{
   public class ReferenceCount
   {
      private int _refCount;
      
      public ReferenceCount( ) {
         this._refCount = 0;
      }
      
      public int Count { get { return this._refCount; }}
      public void Increment () { ++_refCount; }
      /// <summary>
      /// Returns true whenever the count ends at zero; for example, a count of 0 stays 0 and still
      /// returns true.
      /// </summary>
      public bool Decrement ()
      {
         if ( _refCount > 0 )
            --_refCount;
         return _refCount <= 0;
      }
      public override string ToString () { return _refCount.ToString (); }

   }
}
