/*
 * The layers a noise can be made and heard on. A mask may combine several; HearableModule.Silent
 * sets none.
 */
using System;

namespace RENNOTIA.Nullpoint.Hearing
{
    [Flags]
    public enum Hearable
    {
        Crew = 1 << 0,
        AI = 1 << 1
    }
}
