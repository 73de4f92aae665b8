/*
 * Tests the two alive-counter steps of the migration on one HIL controller, port1.
 * ConfigureAliveCounterProperty resets the counter parameters and decides whether the flag may be
 * edited. SetAliveCounterProperty fills in the counter values once the flag is on. Both look the
 * port up by id and check its type. xUnit builds a new instance for each test, so each test runs
 * on its own OldProject.
 */
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J10: the alive counter of a HIL controller.</summary>
    public class AliveCounterTests
    {
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser controller;

        /// <summary>
        /// The transmitting port is a HIL controller on channel A; it sends signal1 (8-bit unsigned) of ecu1
        /// through its signal instance si1 in frame1.
        /// </summary>
        public AliveCounterTests()
        {
            controller = project.AddTransmittingPort();
            // Set takes name and value pairs; here they tie the controller to KMatrix ECU ecu1 and
            // its out-port outPort1.
            OldProject.Set(controller, "ECURef", project.KMatrix.ECU.GetEntity("ecu1"), "ECUPortRef", project.KMatrix.OutPort.GetEntity("outPort1"));
            project.AddSignal();
        }

        /// <summary>
        /// Reads the parameter anew on each call, so the assertions see what the migration wrote.
        /// </summary>
        private IParameter Parameter(string name)
        {
            return controller.GetParameter(name);
        }

        [Fact]
        public void CounterIsConfiguredOffThenSetFromItsFlag()
        {
            var migration = project.Migration();
            migration.ConfigureAliveCounterProperty("port1");

            // Configuring leaves the flag false but editable, clears and locks the start value,
            // and sets GenerateTRCSignalVariable false and SLBlockGeneration true.
            Assert.Equal(false, Parameter("IsUsedAsAliveCounter").Value);
            Assert.True(Parameter("IsUsedAsAliveCounter").Configurable);
            Assert.Null(Parameter("AliveCounterStart").Value);
            Assert.False(Parameter("AliveCounterStart").Configurable);
            Assert.Equal(false, Parameter("GenerateTRCSignalVariable").Value);
            Assert.Equal(true, Parameter("SLBlockGeneration").Value);

            // With the flag set as a user would set it, SetAliveCounterProperty fills start 0,
            // stop 1 and increment 1 and unlocks stop. It also turns both generation flags the
            // other way and locks the TRC one.
            Parameter("IsUsedAsAliveCounter").Value = true;
            migration.SetAliveCounterProperty("port1");

            // The values are compared as boxed objects, so they must be int: a uint or long 0
            // would not equal 0 here.
            Assert.Equal(new object[] { 0, 1, 1 }, new[] { Parameter("AliveCounterStart").Value, Parameter("AliveCounterStop").Value,
                Parameter("AliveCounterIncrement").Value });
            Assert.True(Parameter("AliveCounterStop").Configurable);
            Assert.Equal(true, Parameter("GenerateTRCSignalVariable").Value);
            Assert.False(Parameter("GenerateTRCSignalVariable").Configurable);
            Assert.Equal(false, Parameter("SLBlockGeneration").Value);
        }

        [Fact]
        public void FloatingPointSignalCannotBeACounter()
        {
            // Switching coding1 to SingleFloat makes the flag false and locked.
            project.KMatrix.Coding.Data.CodedDataType.SetValue(project.KMatrix.Coding.GetEntity("coding1"), EDataTypes.SingleFloat);
            project.Migration().ConfigureAliveCounterProperty("port1");
            Assert.Equal(false, Parameter("IsUsedAsAliveCounter").Value);
            Assert.False(Parameter("IsUsedAsAliveCounter").Configurable);
        }

        [Fact]
        public void UnknownIdsAndOtherElementTypesAreRejected()
        {
            var migration = project.Migration();
            Assert.Throws<ElementDoesNotExistException>(() => migration.ConfigureAliveCounterProperty("none"));
            Assert.Throws<ElementDoesNotExistException>(() => migration.SetAliveCounterProperty("none"));
            // pdu1 exists but is not a port, so the type check fails rather than the lookup.
            Assert.Throws<IncorrectElementTypeException>(() => migration.SetAliveCounterProperty("pdu1"));
        }
    }
}
