namespace RalvoRo
{
    /// <summary>
    /// Undo，Redo  Command类接口
    /// </summary>
    public interface IUndoRedoCommand
    {
        /// <summary>
        /// Undo and Redo should be inverses so that a command can be repeated in either direction.
        /// </summary>
        void Undo();
        void Redo();
    }
}
