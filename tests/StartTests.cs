using System.IO;
using Xunit;

namespace RevitToDWG.Tests
{
    public class StartTests
    {
        /// <summary>
        /// J0: a first start with an empty home seeds the data folder and makes AIA current; the
        /// command then runs (and refuses a view that is not a floor plan).
        /// </summary>
        [Fact]
        public void FirstStartSeedsDataFolderAndSelectsAIA()
        {
            string home = TestHost.NewDir();
            string output = TestHost.RunProcess(home, "CreateSpaces", "Section 1");

            Assert.Contains("Result: Failed", output);
            Assert.Contains("Message: Op(10046): The selected view is not a Floor Plan.", output);
            string data = Path.Combine(home, ".config", "Autodesk", "Revit", "RevitToDWG");
            Assert.True(File.Exists(Path.Combine(data, "Configurations", "AIA", "LayerAssignments.csv")));
            Assert.True(File.Exists(Path.Combine(data, "LayerStandards", "AIA.csv")));
            Assert.StartsWith("Name:string;", File.ReadAllLines(Path.Combine(data, "Configurations", "ConfigSettings.csv"))[0]);
            string reg = File.ReadAllText(Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "example vendor", "revittodwg", "values.xml"));
            Assert.Contains("name=\"CurrConfiguration\"", reg);
            Assert.Contains(">AIA<", reg);
        }
    }
}
