/*
 * Temporarily switches the active document's dimension style while the radius and diameter
 * dimension commands run, and puts the previous state back when they end. Startup attaches the
 * same Begin and End handlers to both commands. Begin records the current style name, or the
 * current settings, and selects the style named by radiusDiameterDimensionStyleName if the
 * document has one. End restores from that record. Both commands share one set of saved fields, so
 * a second Begin before an End would overwrite the saved state.
 */
using ObleTia.ObleTiaCAD;
using ObleTia.ObleTiaCAD.Command;

namespace RCAddInAutoChangeSettingCS
{
	[System.AddIn.AddIn("AppAddIn", Version = "1.0", Publisher = "", Description = "")]
	public sealed class AppAddIn : ApplicationEntryPoint
	{
		/// <summary>
		/// These are looked up by command name at startup and kept so that shutdown can detach the
		/// handlers from the same objects.
		/// </summary>
		private Command radiusDimensionCommand;
		private Command diameterDimensionCommand;
		private const string radiusDiameterDimensionStyleName = "RadiusDiameterDimensionStyle";
		private const string tempDimensionStyleName = "OldDimensionStyle";
		/// <summary>
		/// This is set only when Begin added the temporary style itself, so End deletes only a
		/// style this add-in created.
		/// </summary>
		private bool makeTempDimensionStyle;
		/// <summary>
		/// These fields hold a snapshot of the settings, taken when no named style was current and
		/// the temporary style name was already in use.
		/// </summary>
		private DimensionTextPositionAngleType oldDimensionTextPositionAngleType;
		private DimensionTextHorizontalPosition oldDimensionTextHorizontalPosition;
		private DimensionArrowPosition oldArrowPosition;

		private void AppAddIn_Startup(object sender, System.EventArgs e)
		{
			CommandCollection commands = this.CommandManager.Commands;
			this.radiusDimensionCommand = commands["ObleTia.Shape.RadiusDimension"];
			// Both commands share command_Begin and command_End, so the saved state covers
			// whichever of them is running.
			this.radiusDimensionCommand.Begin += new ObleTia.ObleTiaCAD.Command.CommandBeginEventHandler(command_Begin);
			this.radiusDimensionCommand.End += new System.EventHandler(command_End);

			this.diameterDimensionCommand = commands["ObleTia.Shape.DiameterDimension"];
			this.diameterDimensionCommand.Begin += new ObleTia.ObleTiaCAD.Command.CommandBeginEventHandler(command_Begin);
			this.diameterDimensionCommand.End += new System.EventHandler(command_End);
		}

		private void AppAddIn_Shutdown(object sender, System.EventArgs e)
		{
			// Removing a newly built delegate works because delegates compare equal by target and
			// method.
			this.radiusDimensionCommand.Begin -= new ObleTia.ObleTiaCAD.Command.CommandBeginEventHandler(command_Begin);
			this.radiusDimensionCommand.End -= new System.EventHandler(command_End);

			this.diameterDimensionCommand.Begin -= new ObleTia.ObleTiaCAD.Command.CommandBeginEventHandler(command_Begin);
			this.diameterDimensionCommand.End -= new System.EventHandler(command_End);
		}

        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(this.AppAddIn_Startup);
            this.Shutdown += new System.EventHandler(this.AppAddIn_Shutdown);
        }

		/// <summary>
		/// If End runs without a matching Begin, these initial values are what the snapshot branch
		/// writes back.
		/// </summary>
		private string oldCurrentDimensionStyleName = "";
		private bool oldAlwaysDimensionLineInside = true;
		private bool oldAutoDimensionTextHorizontalPosition = true;
		private bool oldAutoArrowPosition = true;
		private ArrowType oldEndArrowType = ArrowType.Circle;

		private void command_Begin(object sender, ObleTia.ObleTiaCAD.Command.CommandBeginEventArgs e)
		{
			Document doc = this.ActiveDocument;
			// An empty name means no named style is current, so the live settings have to be
			// preserved some other way.
			this.oldCurrentDimensionStyleName = doc.CurrentDimensionStyleName;
			ShapeSettingsStyleCollection styles = doc.DimensionSettingsStyles;

			int styleCount = styles.Count;
			bool radiusDiameterDimensionStyleExists = false;
			bool tempDimensionStyleExists = false;
			// This scan checks every style for both names at once. If a name appears twice, the
			// flag is simply set again.
			for (int i = 0; i < styleCount; i++)
			{
				string name = styles[i].Name;
				if (name == radiusDiameterDimensionStyleName)
				{
					radiusDiameterDimensionStyleExists = true;
				}
				if (name == tempDimensionStyleName)
				{
					tempDimensionStyleExists = true;
				}
			}

			// Begin and End each wrap their changes in one undo unit, so each step can be undone
			// on its own.
			doc.UndoManager.BeginUndoUnit();
			DimensionSettings settings = doc.DimensionSettings;
			if (this.oldCurrentDimensionStyleName == "")
			{
				if (!tempDimensionStyleExists)
				{
					// When the name is free, Begin creates the temporary style. End later makes it
					// current and then deletes it.
					styles.Add(tempDimensionStyleName);
					this.makeTempDimensionStyle = true;
				}
				else
				{
					// When the temporary name is already taken, Begin copies the seven settings
					// into fields instead of adding a style.
					this.oldDimensionTextPositionAngleType = settings.DimensionTextAngleType;
					this.oldAlwaysDimensionLineInside = settings.AlwaysDimensionLineInside;
					this.oldAutoDimensionTextHorizontalPosition = settings.AutoDimensionTextHorizontalPosition;
					this.oldDimensionTextHorizontalPosition = settings.DimensionTextHorizontalPosition;
					this.oldAutoArrowPosition = settings.AutoArrowPosition;
					this.oldArrowPosition = settings.ArrowPosition;
					this.oldEndArrowType = settings.EndArrowType;
				}
			}

			// If the style is missing, the current style is left unchanged, and End still runs its
			// restore branch.
			if (radiusDiameterDimensionStyleExists)
			{
				doc.CurrentDimensionStyleName = radiusDiameterDimensionStyleName;
			}
			doc.UndoManager.EndUndoUnit();
		}

		private void command_End(object sender, System.EventArgs e)
		{
			Document doc = this.ActiveDocument;
			doc.UndoManager.BeginUndoUnit();
			if (this.oldCurrentDimensionStyleName != "")
			{
				// Any exception from restoring the name is ignored, so EndUndoUnit below is still
				// reached.
				try
				{
					doc.CurrentDimensionStyleName = this.oldCurrentDimensionStyleName;
				}
				catch
				{
				}
			}
			else if (this.makeTempDimensionStyle)
			{
				// The temporary style is made current before it is removed, and it is looked up
				// again by name rather than by a stored index.
				doc.CurrentDimensionStyleName = tempDimensionStyleName;
				ShapeSettingsStyleCollection styles = doc.DimensionSettingsStyles;
				int index = styles.IndexOfName(tempDimensionStyleName);
				if (index >= 0)
				{
					styles.RemoveAt(index);
				}
				// Clearing the flag stops a later End from removing a style with this name that
				// the add-in did not create.
				this.makeTempDimensionStyle = false;
			}
			else
			{
				// This branch writes back the seven values that Begin copied in its else branch.
				DimensionSettings settings = doc.DimensionSettings;
				settings.DimensionTextAngleType = this.oldDimensionTextPositionAngleType;
				settings.AlwaysDimensionLineInside = this.oldAlwaysDimensionLineInside;
				settings.AutoDimensionTextHorizontalPosition = this.oldAutoDimensionTextHorizontalPosition;
				settings.DimensionTextHorizontalPosition = this.oldDimensionTextHorizontalPosition;
				settings.AutoArrowPosition = this.oldAutoArrowPosition;
				settings.ArrowPosition = this.oldArrowPosition;
				settings.EndArrowType = this.oldEndArrowType;
			}

			doc.UndoManager.EndUndoUnit();
		}



		#region Startup と Shutdown イベント ハンドラー
		/// <summary>
		/// このアドインの開始時に発生します。
		/// </summary>
		public event System.EventHandler Startup;

		/// <summary>
		/// アドインの終了時に発生します。
		/// </summary>
		public event System.EventHandler Shutdown;

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private void OnStartup()
		{ }

		/// <summary>
		/// このアドインの初期化の完了時に呼び出されます。
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected override void FinishInitialization()
		{
			base.FinishInitialization();
			OnStartup();

			// InternalStartup subscribes the handlers before Startup is raised. Reversing the two
			// steps would mean AppAddIn_Startup never runs.
			InternalStartup();
			if (this.Startup != null)
				this.Startup(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// このアドインの終了時に ObleTia が呼び出します。
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected override void OnShutdown()
		{
			// Shutdown is raised before the base shutdown runs, so the handlers are detached while
			// the commands are still reachable.
			if (this.Shutdown != null)
				this.Shutdown(this, System.EventArgs.Empty);
			base.OnShutdown();
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected override string PrimaryCookie
		{
			// This returns the same fixed text as the name given in the AddIn attribute.
			get { return "AppAddIn"; }
		}
		#endregion
	}
}
