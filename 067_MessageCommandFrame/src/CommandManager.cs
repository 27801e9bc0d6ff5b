namespace MessageCommandFrame
{
    /// <summary>
    /// Parses each reply text that MessageCommandManager/MessageCommandListManager receive into a Command, kept as
    /// CurrentCommand until the next one.
    /// </summary>
    public class CommandManager
    {
        private static CommandManager _instance;
        private static readonly object locker = new object();

        public static CommandManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                            _instance = new CommandManager();
                    }
                }
                return _instance;
            }
        }

        private CommandManager()
        {
        }

        /// <summary>The command of the last reply received.</summary>
        public Command CurrentCommand { get; private set; }

        /// <summary>Parses message (the reply's JSON text); text that is no JSON object gives a command with empty values.</summary>
        public void OnRecieveCommand(string message)
        {
            var command = new Command();
            command.CreateFromMemory(message);
            CurrentCommand = command;
        }
    }
}
