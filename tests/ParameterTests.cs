/*
 * Exercises the static helpers FlexRayOldProjectMigration.GetParameter<T> and DoesParameterExist
 * on a single TASKNORMAL element of a new node-data structure. xUnit creates a new instance of the
 * test class for each test, so every test gets its own element and values set in one test do not
 * reach another.
 */
using System;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J13: reading and probing element parameters.</summary>
    public class ParameterTests
    {
        private readonly IElement task = new DataStructure(EDataStructureType.torneTecFlexRayData, null)
            .CreateElement("task", EElementType.TASKNORMAL);

        [Fact]
        public void GetParameterUnboxesConvertsOrReturnsTheDefault()
        {
            task.GetParameter("WCET").Value = 120u;
            task.GetParameter("Offset").Value = 7;
            Assert.Equal(120u, FlexRayOldProjectMigration.GetParameter<uint>(task, "WCET"));
            // Offset holds a boxed int 7, so reading it as long shows a conversion rather than a
            // plain unbox.
            Assert.Equal(7L, FlexRayOldProjectMigration.GetParameter<long>(task, "Offset"));
            // BaseCycle is never set here, and the expected 0 equals default(int).
            Assert.Equal(0, FlexRayOldProjectMigration.GetParameter<int>(task, "BaseCycle"));
        }

        [Fact]
        public void GetParameterRejectsMissingElementsParametersAndValues()
        {
            task.GetParameter("ShortName").Value = "not a number";
            Assert.Throws<ArgumentNullException>(() => FlexRayOldProjectMigration.GetParameter<int>(null, "WCET"));
            Assert.Throws<ArgumentException>(() => FlexRayOldProjectMigration.GetParameter<int>(task, "NoSuchParameter"));
            // A text that is not a number gives InvalidCastException, not a format error.
            Assert.Throws<InvalidCastException>(() => FlexRayOldProjectMigration.GetParameter<int>(task, "ShortName"));
        }

        [Fact]
        public void DoesParameterExistProbesTheElement()
        {
            Assert.True(FlexRayOldProjectMigration.DoesParameterExist(task, "WCET"));
            Assert.False(FlexRayOldProjectMigration.DoesParameterExist(task, "NoSuchParameter"));
            Assert.Throws<ArgumentNullException>(() => FlexRayOldProjectMigration.DoesParameterExist(null, "WCET"));
        }
    }
}
