// A stand-in for the CAD program's API (not the program): its commands, which the host runs
// and an add-in watches through their Begin and End events.
namespace ObleTia.ObleTiaCAD.Command
{
	public delegate void CommandBeginEventHandler(object sender, CommandBeginEventArgs e);

	public class CommandBeginEventArgs : System.EventArgs
	{
	}

	public sealed class Command
	{
		public event CommandBeginEventHandler Begin;

		public event System.EventHandler End;

		// Host's side: raises Begin, does the command's work, then raises End.
		public void Run(System.Action work)
		{
			if (this.Begin != null)
				this.Begin(this, new CommandBeginEventArgs());
			work();
			if (this.End != null)
				this.End(this, System.EventArgs.Empty);
		}
	}

	public sealed class CommandCollection
	{
		private readonly System.Collections.Generic.Dictionary<string, Command> commands = new System.Collections.Generic.Dictionary<string, Command>();

		public Command this[string name]
		{
			get { return this.commands[name]; }
		}

		// Host's side: registers a command under its name.
		public void Add(string name)
		{
			this.commands.Add(name, new Command());
		}
	}

	public sealed class CommandManager
	{
		public CommandCollection Commands { get; } = new CommandCollection();
	}
}
