/*
 * Checks, through the stub API, what the add-in does to the drawing's dimension style and settings
 * while the radius and diameter commands run, and what it leaves afterwards. xUnit builds a new
 * instance for each test, so every test starts from the constructor's drawing with a fresh add-in
 * already started. Run goes through the stub's Begin, work, End sequence and records State()
 * inside the work step. Each test then compares the recorded and final State() strings against the
 * strings Apply recorded.
 */
using ObleTia.ObleTiaCAD;
using ObleTia.ObleTiaCAD.Command;
using Xunit;

namespace RCAddInAutoChangeSettingCS.Tests
{
	public class AppAddInTests
	{
		private const string Radius = "ObleTia.Shape.RadiusDimension";
		private const string Diameter = "ObleTia.Shape.DiameterDimension";
		private const string RadiusDiameterStyle = "RadiusDiameterDimensionStyle";
		private const string OldStyle = "OldDimensionStyle";
		private readonly Document doc = new Document();
		private readonly ShapeSettingsStyleCollection styles;
		private readonly CommandManager commandManager = new CommandManager();
		private readonly AppAddIn addIn = new AppAddIn();
		private readonly string radiusDiameterSettings;
		private readonly string ownSettings;

		// The drawing has RadiusDiameterDimensionStyle and "Standard", with no current style;
		// the two styles differ in all seven settings, and the own ones differ from the
		// add-in's field defaults too.
		public AppAddInTests()
		{
			this.styles = this.doc.DimensionSettingsStyles;
			// Apply(false) returns with an empty style name, so the string starts with a space,
			// for example " Horizontal True True Center True Inside Arrow"; the first test
			// prefixes the style name to match a running state.
			this.radiusDiameterSettings = this.Apply(false);
			// Add copies the settings in effect, so this style holds the Apply(false) values;
			// "Standard" below holds the Apply(true) values.
			this.styles.Add(RadiusDiameterStyle);
			this.ownSettings = this.Apply(true);
			this.styles.Add("Standard");
			this.commandManager.Commands.Add(Radius);
			this.commandManager.Commands.Add(Diameter);
			// The commands are registered before Start, so they are already in the collection when
			// FinishInitialization runs.
			this.addIn.Start(this.doc, this.commandManager);
		}

		// Changing a setting leaves no current style, so the state returned has an empty name.
		private string Apply(bool own)
		{
			DimensionSettings s = this.doc.DimensionSettings;
			s.DimensionTextAngleType = own ? DimensionTextPositionAngleType.Aligned : DimensionTextPositionAngleType.Horizontal;
			s.AlwaysDimensionLineInside = !own;
			s.AutoDimensionTextHorizontalPosition = !own;
			s.DimensionTextHorizontalPosition = own ? DimensionTextHorizontalPosition.Right : DimensionTextHorizontalPosition.Center;
			s.AutoArrowPosition = !own;
			s.ArrowPosition = own ? DimensionArrowPosition.Outside : DimensionArrowPosition.Inside;
			s.EndArrowType = own ? ArrowType.Dot : ArrowType.Arrow;
			return this.State();
		}

		// The current style's name and the seven settings in effect.
		private string State()
		{
			DimensionSettings s = this.doc.DimensionSettings;
			return string.Join(" ", this.doc.CurrentDimensionStyleName, s.DimensionTextAngleType, s.AlwaysDimensionLineInside,
				s.AutoDimensionTextHorizontalPosition, s.DimensionTextHorizontalPosition, s.AutoArrowPosition, s.ArrowPosition, s.EndArrowType);
		}

		// Runs the command as the host does and returns the state seen while it runs.
		private string Run(string command, System.Action work = null)
		{
			string running = null;
			this.commandManager.Commands[command].Run(new System.Action(delegate
			{
				// Recorded before work runs, so changes made by work do not appear in the returned
				// string.
				running = this.State();
				if (work != null)
					work();
			}));
			return running;
		}

		[Fact]
		public void EachCommandRunsOnTheRadiusDiameterStyleAndThenRestoresTheNamedStyle()
		{
			// Setting the name copies Standard's settings into effect, giving "Standard Aligned
			// False False Right False Outside Dot".
			this.doc.CurrentDimensionStyleName = "Standard";
			string standard = this.State();
			foreach (string command in new[] { Radius, Diameter })
			{
				Assert.Equal(RadiusDiameterStyle + this.radiusDiameterSettings, this.Run(command));
				Assert.Equal(standard, this.State());
				// An undo unit left open by either command would leave a nonzero count.
				Assert.Equal(0, this.doc.UndoManager.OpenUndoUnitCount);
			}
		}

		[Fact]
		public void WithNoCurrentStyleATemporaryStyleKeepsTheSettingsAndIsRemoved()
		{
			// -1 stays only if the work delegate never finds a style named OldDimensionStyle while
			// the command runs.
			int oldStyleIndex = -1;
			Assert.Equal(RadiusDiameterStyle + this.radiusDiameterSettings,
				this.Run(Radius, delegate { oldStyleIndex = this.styles.IndexOfName(OldStyle); }));
			Assert.True(oldStyleIndex >= 0);
			// ownSettings begins with an empty name, so this also requires the drawing to have no
			// current style afterwards.
			Assert.Equal(this.ownSettings, this.State());
			Assert.Equal(-1, this.styles.IndexOfName(OldStyle));
		}

		[Fact]
		public void WithNoCurrentStyleAndAnOldStyleTheSettingsAreWrittenBack()
		{
			this.styles.Add(OldStyle);
			this.Run(Diameter);
			Assert.Equal(this.ownSettings, this.State());
			Assert.NotEqual(-1, this.styles.IndexOfName(OldStyle));
		}

		[Fact]
		public void WithoutTheRadiusDiameterStyleNothingChanges()
		{
			this.styles.RemoveAt(this.styles.IndexOfName(RadiusDiameterStyle));
			this.doc.CurrentDimensionStyleName = "Standard";
			// C# evaluates arguments left to right, so the expected state is taken before the
			// command runs.
			Assert.Equal(this.State(), this.Run(Radius));
		}

		[Fact]
		public void RemovingTheNamedStyleWhileTheCommandRunsStillClosesTheUndoUnit()
		{
			this.doc.CurrentDimensionStyleName = "Standard";
			// In the stub, removing the current style clears currentStyle, so the drawing has no
			// current style when End is raised.
			this.Run(Radius, delegate { this.styles.RemoveAt(this.styles.IndexOfName("Standard")); });
			Assert.Equal(0, this.doc.UndoManager.OpenUndoUnitCount);
		}

		[Fact]
		public void AfterShutdownTheCommandsNoLongerSwitchTheStyle()
		{
			this.doc.CurrentDimensionStyleName = "Standard";
			this.addIn.Stop();
			// Stop calls OnShutdown, and the expected value is again read before the command runs.
			Assert.Equal(this.State(), this.Run(Radius));
			Assert.Equal(this.State(), this.Run(Diameter));
		}
	}
}
