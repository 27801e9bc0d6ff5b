using System.IO;
using UnityEngine;
using VLPaint.VLCommon;

namespace VL.VREditor.Paint
{
    /// <summary>
    /// Paints on a surface that covers the screen: a texture of the screen's size on a drawing board
    /// placed PositionOffset in front of the paint camera. While painting is started and the brush (or
    /// the eraser) is enabled, the left mouse button held down draws a stroke along the mouse's path:
    /// discs of the tool's width in the tool's colour (the eraser makes them transparent again).
    /// The surface is loaded from and saved to SurfacePaint.png in a folder.
    /// </summary>
    public class VLSurfacePaintMgr : Singleton<VLSurfacePaintMgr>
    {
        public const string PaintFileName = "SurfacePaint.png";

        public Vector3 PositionOffset { get; set; }

        private Camera paintCamera;
        private GameObject drawingBoard;
        private Texture2D surface;
        private Texture2D loaded;
        private bool painting;
        private bool brushEnabled;
        private bool eraserEnabled;
        private Color toolColor = Color.red;
        private float toolWidth = 2f;
        private bool hasLast;
        private Vector2 last;

        public void SetCamera(Camera camera)
        {
            paintCamera = camera;
        }

        /// <summary>Reads folder/SurfacePaint.png onto the surface (now, or when Init makes it).</summary>
        public void Load(string folder)
        {
            loaded = new Texture2D(2, 2);
            loaded.LoadImage(File.ReadAllBytes(folder + "/" + PaintFileName));
            if (surface != null)
            {
                CopyLoaded();
            }
        }

        /// <summary>Makes the drawing board and its blank surface, unless they exist.</summary>
        public void Init()
        {
            if (drawingBoard == null)
            {
                drawingBoard = new GameObject("VLSurfacePaintBoard");
                Camera cam = paintCamera != null ? paintCamera : Camera.main;
                if (cam != null)
                {
                    drawingBoard.transform.position = cam.transform.position + cam.transform.rotation * PositionOffset;
                    drawingBoard.transform.rotation = cam.transform.rotation;
                }
                surface = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
                surface.name = "SurfacePaint";
                drawingBoard.AddComponent<VLSurfacePaintBoard>().Surface = surface;
            }
            if (loaded != null)
            {
                CopyLoaded();
            }
        }

        public void StartPaint()
        {
            painting = true;
            hasLast = false;
        }

        public void StopPaint()
        {
            painting = false;
            hasLast = false;
        }

        public void SetBrushToolEnable(bool enable)
        {
            brushEnabled = enable;
        }

        public void SetEraserEnable(bool enable)
        {
            eraserEnabled = enable;
        }

        public void SetToolColor(Color color)
        {
            toolColor = color;
        }

        public void SetToolWidth(float width)
        {
            toolWidth = width;
        }

        /// <summary>Writes the surface to folder/SurfacePaint.png; nothing without a surface.</summary>
        public void Save(string folder)
        {
            if (surface == null)
            {
                return;
            }
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(folder + "/" + PaintFileName, surface.EncodeToPNG());
        }

        /// <summary>Removes every stroke: the whole surface is transparent again.</summary>
        public void DestroyAllLines()
        {
            if (surface == null)
            {
                return;
            }
            surface.SetPixels(new Color[surface.width * surface.height]);
            surface.Apply();
        }

        /// <summary>Removes the drawing board and its surface.</summary>
        public void Clear()
        {
            if (drawingBoard != null)
            {
                Object.Destroy(drawingBoard);
            }
            drawingBoard = null;
            surface = null;
            loaded = null;
            hasLast = false;
        }

        public GameObject GetDrawingBoardGameObject()
        {
            return drawingBoard;
        }

        /// <summary>The surface's texture, or null before Init and after Clear.</summary>
        public Texture2D GetSurfaceTexture()
        {
            return surface;
        }

        /// <summary>Per frame (from the board): continues the stroke under the mouse while the button is held.</summary>
        internal void UpdateStroke()
        {
            if (!painting || surface == null || !(brushEnabled || eraserEnabled) || !Input.GetMouseButton(0))
            {
                hasLast = false;
                return;
            }
            Vector3 mouse = Input.mousePosition;
            Vector2 point = new Vector2(mouse.x * surface.width / Screen.width, mouse.y * surface.height / Screen.height);
            Color color = eraserEnabled ? Color.clear : toolColor;
            Vector2 from = hasLast ? last : point;
            float radius = Mathf.Max(toolWidth / 2f, 0.5f);
            int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, point) / Mathf.Max(radius / 2f, 0.5f)));
            for (int i = 0; i <= steps; i++)
            {
                Stamp(Vector2.Lerp(from, point, (float)i / steps), radius, color);
            }
            surface.Apply();
            last = point;
            hasLast = true;
        }

        private void Stamp(Vector2 center, float radius, Color color)
        {
            int r = Mathf.CeilToInt(radius);
            int cx = Mathf.RoundToInt(center.x), cy = Mathf.RoundToInt(center.y);
            for (int y = cy - r; y <= cy + r; y++)
            {
                for (int x = cx - r; x <= cx + r; x++)
                {
                    if ((x - center.x) * (x - center.x) + (y - center.y) * (y - center.y) <= radius * radius)
                    {
                        surface.SetPixel(x, y, color);
                    }
                }
            }
        }

        private void CopyLoaded()
        {
            for (int y = 0; y < surface.height; y++)
            {
                for (int x = 0; x < surface.width; x++)
                {
                    surface.SetPixel(x, y, loaded.GetPixel(x * loaded.width / surface.width, y * loaded.height / surface.height));
                }
            }
            surface.Apply();
            loaded = null;
        }
    }
}
