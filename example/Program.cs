// The host's part, through the stand-in for the CAD program's API in stubs/: it loads the
// add-in into a drawing on the style "Standard" and runs the radius and diameter dimension
// commands.
using ObleTia.ObleTiaCAD;
using ObleTia.ObleTiaCAD.Command;

namespace RCAddInAutoChangeSettingCS.Example
{
	internal static class Program
	{
		private static void Main()
		{
			Document doc = new Document();
			doc.DimensionSettings.EndArrowType = ArrowType.Arrow;
			doc.DimensionSettings.AlwaysDimensionLineInside = false;
			doc.DimensionSettingsStyles.Add("RadiusDiameterDimensionStyle");
			doc.DimensionSettings.EndArrowType = ArrowType.Dot;
			doc.DimensionSettings.AlwaysDimensionLineInside = true;
			doc.DimensionSettingsStyles.Add("Standard");
			doc.CurrentDimensionStyleName = "Standard";

			CommandManager commandManager = new CommandManager();
			string[] names = { "ObleTia.Shape.RadiusDimension", "ObleTia.Shape.DiameterDimension" };
			foreach (string name in names)
			{
				commandManager.Commands.Add(name);
			}

			AppAddIn addIn = new AppAddIn();
			addIn.Start(doc, commandManager);
			foreach (string name in names)
			{
				commandManager.Commands[name].Run(new System.Action(delegate { Print(name + " running", doc); }));
				Print(name + " ended", doc);
			}
			addIn.Stop();
		}

		private static void Print(string when, Document doc)
		{
			System.Console.WriteLine("{0}: style {1}, end arrow {2}, dimension line always inside {3}",
				when, doc.CurrentDimensionStyleName, doc.DimensionSettings.EndArrowType, doc.DimensionSettings.AlwaysDimensionLineInside);
		}
	}
}
