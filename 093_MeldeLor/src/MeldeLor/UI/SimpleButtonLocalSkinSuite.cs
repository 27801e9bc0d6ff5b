/*
 * Inherits all behaviour of ButtonLocalSkinSuite unchanged under its own type name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class SimpleButtonLocalSkinSuite : ButtonLocalSkinSuite
    {

    }
}
