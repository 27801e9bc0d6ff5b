/*
 * Note content holding the note's text as one string.
 */
using UnityEngine;

namespace annotation
{
    public class ENoteContent : EAnnotationContent
    {
        public string content;
    }
}
