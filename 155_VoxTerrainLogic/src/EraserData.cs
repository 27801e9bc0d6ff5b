/*
 * Records an eraser stroke or texture reset so that it can be undone and redone. EraserDataUnRedo
 * holds the target texture, the erased pixel coordinates and the colour to put back.
 * UnRedoEraserAction keeps a copy of that record. On Execute it either clears the listed pixels to
 * transparent or redraws the whole texture as an empty frame. UnExecute repaints the listed pixels
 * with the stored colour.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class EraserDataUnRedo
    {
        public Texture2D texture;
        public List<Vector2i> points;
        public Color color;
        public int UIIndex;
        public EraserDataUnRedo() { }
        /// <summary>
        /// This is a shallow copy: the new record shares the source's texture and point list, so a
        /// later change to that list shows up in both.
        /// </summary>
        public EraserDataUnRedo(EraserDataUnRedo eraserData)
        {
            texture = eraserData.texture;
            points = eraserData.points;
            color = eraserData.color;
            UIIndex = eraserData.UIIndex;
        }
    }

    class UnRedoEraserAction : ICommand
    {
        private EraserDataUnRedo eraserData;
        public UnRedoEraserAction(EraserDataUnRedo data)
        {
            eraserData = new EraserDataUnRedo(data);
        }
        public override void Execute()
        {
            switch (action)
            {
                case EM_CommandAction.eCA_Delete:
                    foreach (Vector2i pos in eraserData.points)
                        eraserData.texture.SetPixel(pos.x, pos.y, new Color(0, 0, 0, 0));
                    break;
                case EM_CommandAction.eCA_ReSet:
                    DrawTexToDefault(eraserData.texture);
                    break;
            }
            // SetPixel only changes the CPU-side copy of the texture; Apply uploads all pending
            // changes once, after either branch has run.
            eraserData.texture.Apply();
        }
        public override void UnExecute()
        {
            foreach (Vector2i pos in eraserData.points)
            {
                eraserData.texture.SetPixel(pos.x, pos.y, eraserData.color);
            }
            eraserData.texture.Apply();
        }
        public void DrawTexToDefault(Texture2D tex)
        {
            for (int i = 0; i < tex.width; i++)
            {
                for (int j = 0; j < tex.height; j++)
                {
                    if (i == 0 || i == tex.width - 1)
                    {
                        tex.SetPixel(i, j, eraserData.color);
                    }
                    else if (j == 0 || j == tex.height - 1)
                    {
                        tex.SetPixel(i, j, eraserData.color);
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
