/*
 * Declares three underline styles: full line, highlight and dotted line.
 */
using AnnotationService;
using AnnotationService.AnnotationService;
using com.ndb.poco;
using UnityEngine;

namespace annotation
{
    public enum UnderlineType
    {
        fullline,
        highlight,
        dottedline
    }
}
