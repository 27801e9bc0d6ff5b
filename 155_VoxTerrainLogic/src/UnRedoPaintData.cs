/*
 * Undoes and redoes a paint stroke. Execute writes the stored colour to every recorded pixel of
 * the texture, and UnExecute writes transparent black to the same pixels. Undo therefore does not
 * bring back whatever was in those pixels before the stroke.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class PaintDataUnRedo
    {
        public Texture2D texture;
        public List<Vector2i> points;
        public Color color;
        public PaintDataUnRedo() { }
        public PaintDataUnRedo(PaintDataUnRedo paintData)
        {
            texture = paintData.texture;
            points = paintData.points;
            color = paintData.color;
        }
    }

    class UnRedoPaintAction : ICommand
    {
        private PaintDataUnRedo paintData;
        public UnRedoPaintAction(PaintDataUnRedo data)
        {
            paintData = new PaintDataUnRedo(data);
        }
        public override void Execute()
        {
            Do(paintData, paintData.color);
        }
        public override void UnExecute()
        {
            Do(paintData, new Color(0, 0, 0, 0));
        }
        /// <summary>
        /// Shared by both directions; a single Apply per call uploads the whole batch.
        /// </summary>
        private void Do(PaintDataUnRedo data, Color color)
        {
            foreach (Vector2i pos in data.points)
            {
                data.texture.SetPixel(pos.x, pos.y, color);
            }
            data.texture.Apply();
        }
    }
}
