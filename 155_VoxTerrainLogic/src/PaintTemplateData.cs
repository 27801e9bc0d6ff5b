/*
 * Undoes and redoes edits to the paint template, a single GameObject taken from TerrainMap. Each
 * command keeps copies of the template state before and after an edit, and the inherited action
 * value picks what Execute and UnExecute do. Move, rotate and scale write the transform or
 * RectTransform from one snapshot. Add and undo show or hide the template, and save bakes the
 * template pixels into a texture. Creating the template is requested through NotifyCenter with a
 * snapshot as the payload rather than done here.
 */
using UnityEngine;
using System.Collections.Generic;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class PaintTemplateDataUnRedo
    {
        public Vector3 position;
        public Vector3 rotate;
        public Vector2 scale;
        public string imagePath;
        public List<Vector2i> pixels;
        public Texture2D texture;
        public Color color;
        public int UIIndex;
        public PaintTemplateDataUnRedo() { }
        /// <summary>
        /// This is a shallow copy: pixels and texture stay shared with the source, so the before
        /// and after snapshots may point at the same texture.
        /// </summary>
        public PaintTemplateDataUnRedo(PaintTemplateDataUnRedo pTemplateData)
        {
            position = pTemplateData.position;
            rotate = pTemplateData.rotate;
            scale = pTemplateData.scale;
            imagePath = pTemplateData.imagePath;
            pixels = pTemplateData.pixels;
            texture = pTemplateData.texture;
            color = pTemplateData.color;
            UIIndex = pTemplateData.UIIndex;
        }
    }

    class UnRedoPaintTemplateAction : ICommand
    {
        private PaintTemplateDataUnRedo beforeData;
        private PaintTemplateDataUnRedo afterData;
        public UnRedoPaintTemplateAction(PaintTemplateDataUnRedo before, PaintTemplateDataUnRedo after)
        {
            beforeData = new PaintTemplateDataUnRedo(before);
            afterData = new PaintTemplateDataUnRedo(after);
        }
        public override void Execute()
        {
            GameObject template = TerrainMap.GetInstance().m_textureTemplate;
            switch (action)
            {
                case EM_CommandAction.eCA_Add:
                    // Redoing an add asks listeners to rebuild the template from the after
                    // snapshot.
                    NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_CreatePaddingTemplate, afterData);
                    break;
                case EM_CommandAction.eCA_Move:
                    template.transform.localPosition = afterData.position;
                    break;
                case EM_CommandAction.eCA_VRViewRotate:
                    template.transform.localEulerAngles = afterData.rotate;
                    break;
                // Scaling also moves the template, so position and sizeDelta are written together.
                case EM_CommandAction.eCA_Scale:
                    template.transform.localPosition = afterData.position;
                    template.transform.GetComponent<RectTransform>().sizeDelta = afterData.scale;
                    break;
                case EM_CommandAction.eCA_Save:
                    // Resets the texture to its empty framed state before painting the saved
                    // pixels, so pixels from an earlier bake do not remain; the template is then
                    // hidden.
                    DrawTexToDefault(afterData.texture);
                    foreach (Vector2i pixel in afterData.pixels)
                        afterData.texture.SetPixel(pixel.x, pixel.y, afterData.color);
                    afterData.texture.Apply();
                    template.gameObject.SetActive(false);
                    break;
                case EM_CommandAction.eCA_Undo:
                    template.gameObject.SetActive(false);
                    break;
            }
        }

        public override void UnExecute()
        {
            GameObject template = TerrainMap.GetInstance().m_textureTemplate;
            switch (action)
            {
                case EM_CommandAction.eCA_Add:
                    // Undoing an add only hides the template; it is not destroyed.
                    template.gameObject.SetActive(false);
                    break;
                case EM_CommandAction.eCA_Move:
                    template.transform.localPosition = beforeData.position;
                    break;
                case EM_CommandAction.eCA_VRViewRotate:
                    template.transform.localEulerAngles = beforeData.rotate;
                    break;
                case EM_CommandAction.eCA_Scale:
                    template.transform.localPosition = beforeData.position;
                    template.transform.GetComponent<RectTransform>().sizeDelta = beforeData.scale;
                    break;
                case EM_CommandAction.eCA_Save:
                    // Undoing a save recreates the template from the before snapshot and repaints
                    // its pixels onto the before texture.
                    NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_CreatePaddingTemplate, beforeData);
                    DrawTexToDefault(beforeData.texture);
                    foreach (Vector2i pixel in beforeData.pixels)
                        beforeData.texture.SetPixel(pixel.x, pixel.y, beforeData.color);
                    beforeData.texture.Apply();
                    break;
                case EM_CommandAction.eCA_Undo:
                    // Reverses the Execute case that only hid the template: the size is restored
                    // and the template is recreated from the before snapshot.
                    template.transform.GetComponent<RectTransform>().sizeDelta = beforeData.scale;
                    NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_CreatePaddingTemplate, beforeData);
                    break;
            }
        }

        /// <summary>
        /// Draws a one-pixel border in afterData's colour, whichever texture is passed in, and
        /// clears the interior to transparent. For a 4x3 texture, columns 0 and 3 and rows 0 and 2
        /// get the colour, leaving only (1,1) and (2,1) transparent.
        /// </summary>
        public void DrawTexToDefault(Texture2D tex)
        {
            for (int i = 0; i < tex.width; i++)
            {
                for (int j = 0; j < tex.height; j++)
                {
                    if (i == 0 || i == tex.width - 1)
                    {
                        tex.SetPixel(i, j, afterData.color);
                    }
                    else if (j == 0 || j == tex.height - 1)
                    {
                        tex.SetPixel(i, j, afterData.color);
                    }
                    else
                    {
                        tex.SetPixel(i, j, new Color(0, 0, 0, 0));
                    }
                }
            }
            tex.Apply();
        }
    }
}
