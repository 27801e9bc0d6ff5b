namespace UIFramework
{
    /// <summary>
    /// A Vector2 as the layout .json files hold it ({"x":..,"y":..}), beside JsonVector3 in JsonHelper.cs.
    /// </summary>
    public struct JsonVector2
    {
        public float x;
        public float y;

        public JsonVector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static JsonVector2 Zero = new JsonVector2(0, 0);
    }
}
