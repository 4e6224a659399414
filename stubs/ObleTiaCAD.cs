// A stand-in for the CAD program's API (not the program): the drawing, its dimension settings
// and styles, undo units and the add-in's entry point, with the members the add-in and its host
// need.
namespace ObleTia.ObleTiaCAD
{
	public abstract class ApplicationEntryPoint
	{
		public Document ActiveDocument { get; private set; }

		public Command.CommandManager CommandManager { get; private set; }

		protected abstract string PrimaryCookie { get; }

		protected virtual void FinishInitialization()
		{
		}

		protected virtual void OnShutdown()
		{
		}

		// Host's side: loads the add-in into a drawing.
		public void Start(Document activeDocument, Command.CommandManager commandManager)
		{
			this.ActiveDocument = activeDocument;
			this.CommandManager = commandManager;
			this.FinishInitialization();
		}

		// Host's side: unloads the add-in.
		public void Stop()
		{
			this.OnShutdown();
		}
	}

	public sealed class Document
	{
		internal ShapeSettingsStyle currentStyle;

		public Document()
		{
			this.DimensionSettings = new DimensionSettings(this);
			this.DimensionSettingsStyles = new ShapeSettingsStyleCollection(this);
			this.UndoManager = new UndoManager();
		}

		// The settings in effect.
		public DimensionSettings DimensionSettings { get; }

		public ShapeSettingsStyleCollection DimensionSettingsStyles { get; }

		public UndoManager UndoManager { get; }

		// "" when the drawing has no current style.
		public string CurrentDimensionStyleName
		{
			get { return this.currentStyle == null ? "" : this.currentStyle.Name; }
			set
			{
				int index = this.DimensionSettingsStyles.IndexOfName(value);
				if (index < 0)
				{
					throw new System.ArgumentException("The drawing has no dimension style named \"" + value + "\".");
				}
				ShapeSettingsStyle style = this.DimensionSettingsStyles[index];
				style.Settings.CopyTo(this.DimensionSettings);
				this.currentStyle = style;
			}
		}
	}

	public sealed class ShapeSettingsStyle
	{
		internal ShapeSettingsStyle(string name, DimensionSettings settings)
		{
			this.Name = name;
			this.Settings = settings;
		}

		public string Name { get; }

		internal DimensionSettings Settings { get; }
	}

	public sealed class ShapeSettingsStyleCollection
	{
		private readonly Document document;
		private readonly System.Collections.Generic.List<ShapeSettingsStyle> styles = new System.Collections.Generic.List<ShapeSettingsStyle>();

		internal ShapeSettingsStyleCollection(Document document)
		{
			this.document = document;
		}

		public int Count
		{
			get { return this.styles.Count; }
		}

		public ShapeSettingsStyle this[int index]
		{
			get { return this.styles[index]; }
		}

		// The new style holds a copy of the settings in effect.
		public void Add(string name)
		{
			DimensionSettings settings = new DimensionSettings(null);
			this.document.DimensionSettings.CopyTo(settings);
			this.styles.Add(new ShapeSettingsStyle(name, settings));
		}

		public int IndexOfName(string name)
		{
			return this.styles.FindIndex(new System.Predicate<ShapeSettingsStyle>(delegate (ShapeSettingsStyle style) { return style.Name == name; }));
		}

		public void RemoveAt(int index)
		{
			if (this.styles[index] == this.document.currentStyle)
			{
				this.document.currentStyle = null;
			}
			this.styles.RemoveAt(index);
		}
	}

	public enum DimensionTextPositionAngleType
	{
		Horizontal,
		Aligned,
	}

	public enum DimensionTextHorizontalPosition
	{
		Center,
		Left,
		Right,
	}

	public enum DimensionArrowPosition
	{
		Inside,
		Outside,
	}

	public enum ArrowType
	{
		Arrow,
		Circle,
		Dot,
	}

	public sealed class DimensionSettings
	{
		// The drawing whose settings in effect these are; null for a style's own copy.
		private readonly Document document;
		private DimensionTextPositionAngleType dimensionTextAngleType;
		private bool alwaysDimensionLineInside;
		private bool autoDimensionTextHorizontalPosition;
		private DimensionTextHorizontalPosition dimensionTextHorizontalPosition;
		private bool autoArrowPosition;
		private DimensionArrowPosition arrowPosition;
		private ArrowType endArrowType;

		internal DimensionSettings(Document document)
		{
			this.document = document;
		}

		public DimensionTextPositionAngleType DimensionTextAngleType
		{
			get { return this.dimensionTextAngleType; }
			set { this.dimensionTextAngleType = value; this.Changed(); }
		}

		public bool AlwaysDimensionLineInside
		{
			get { return this.alwaysDimensionLineInside; }
			set { this.alwaysDimensionLineInside = value; this.Changed(); }
		}

		public bool AutoDimensionTextHorizontalPosition
		{
			get { return this.autoDimensionTextHorizontalPosition; }
			set { this.autoDimensionTextHorizontalPosition = value; this.Changed(); }
		}

		public DimensionTextHorizontalPosition DimensionTextHorizontalPosition
		{
			get { return this.dimensionTextHorizontalPosition; }
			set { this.dimensionTextHorizontalPosition = value; this.Changed(); }
		}

		public bool AutoArrowPosition
		{
			get { return this.autoArrowPosition; }
			set { this.autoArrowPosition = value; this.Changed(); }
		}

		public DimensionArrowPosition ArrowPosition
		{
			get { return this.arrowPosition; }
			set { this.arrowPosition = value; this.Changed(); }
		}

		public ArrowType EndArrowType
		{
			get { return this.endArrowType; }
			set { this.endArrowType = value; this.Changed(); }
		}

		// A setting changed directly leaves the drawing with no current style.
		private void Changed()
		{
			if (this.document != null)
			{
				this.document.currentStyle = null;
			}
		}

		internal void CopyTo(DimensionSettings target)
		{
			target.dimensionTextAngleType = this.dimensionTextAngleType;
			target.alwaysDimensionLineInside = this.alwaysDimensionLineInside;
			target.autoDimensionTextHorizontalPosition = this.autoDimensionTextHorizontalPosition;
			target.dimensionTextHorizontalPosition = this.dimensionTextHorizontalPosition;
			target.autoArrowPosition = this.autoArrowPosition;
			target.arrowPosition = this.arrowPosition;
			target.endArrowType = this.endArrowType;
		}
	}

	// No real undo: it only counts the open undo units.
	public sealed class UndoManager
	{
		public int OpenUndoUnitCount { get; private set; }

		public void BeginUndoUnit()
		{
			this.OpenUndoUnitCount++;
		}

		public void EndUndoUnit()
		{
			if (this.OpenUndoUnitCount == 0)
			{
				throw new System.InvalidOperationException("No undo unit is open.");
			}
			this.OpenUndoUnitCount--;
		}
	}
}
