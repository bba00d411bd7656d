/*
 * Tells single clicks from double clicks using a real-time limit and a travel limit. Down records
 * when and where each press started. The first quick, short release returns 1 and arms the
 * second-click state. The next release returns 2 only if it comes within maxTime of that first
 * release and near the latest press. Either way, it then disarms and resets.
 */
using UnityEngine;

namespace LanleVan.Framework.InputManagement
{
   public class ClickMonitor
   {
      private float maxTime;
      private float maxTravel;
      private float upTime;
      private float downTime;
      private Vector2 downPos;
      private int clickCount;
      
      public ClickMonitor (float clickTime, float clickTravel) {
         this.maxTime = clickTime;
         this.maxTravel = clickTravel;
      }
      
      public void Down (Vector2 position) {
         this.downTime = Time.realtimeSinceStartup;
         this.downPos = position;
      }
      
      public int Up (Vector2 position) {
         int retVal = 0;
         if (this.clickCount == 0)
         {
            if (Time.realtimeSinceStartup - downTime < maxTime && Vector2.Distance(downPos, position) < maxTravel)
            {
               this.clickCount = 1;
               this.upTime = Time.realtimeSinceStartup;
               retVal = this.clickCount;
            }
         }
         else
         {
            if (Time.realtimeSinceStartup - upTime < maxTime && Vector2.Distance(downPos, position) < maxTravel)
            {
               retVal = 2;
            }
            // Any release in the armed state resets, so a slow or far second release returns 0 and
            // the following release starts over as a possible first click.
            this.upTime = 0f;
            this.clickCount = 0;
         }
         return retVal;
      }      
   }
}
