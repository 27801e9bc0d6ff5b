using EBookPlugin.Scripts;

namespace EBookPlugin.EBookState
{
    /// <summary>The lobby: the public book store (EBookMain.OpenWorkHall), from which a book is opened.</summary>
    public class LobbyState : IState
    {
        public bool EnterState()
        {
            EBookMain.Instance.OpenWorkHall();
            return true;
        }

        public void Process()
        {
        }

        public bool ExitState()
        {
            return true;
        }
    }
}
