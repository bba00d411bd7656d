/*
 * Asset holding a note's header text, optional header image and body text.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data{
    public class NoteData : ScriptableObject
    {
        public string HeaderText;
        public Sprite OptionalHeaderImage;
        [TextArea(3, 10)]
        public string BodyText;
    }

}
