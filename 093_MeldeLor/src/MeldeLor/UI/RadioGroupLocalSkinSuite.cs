/*
 * Skins a radio group as ContainerLocalSkinSuite does, adding nothing.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    public class RadioGroupLocalSkinSuite : ContainerLocalSkinSuite
    {
    }
}
