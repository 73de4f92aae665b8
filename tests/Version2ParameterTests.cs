/*
 * Builds an old project with one transmitting port and two receiving ports that share one PDU. It
 * links them to K-matrix frames and to one signal with a linear 8-bit coding, then runs
 * UpdateVersion2_0Parameters over the node data. The tests check the trace-variable flags set on
 * the ports, the physical initial and default values of the signal, the raw-data byte counts and
 * init flags on the PDUs, and the payload-length port. Every check through AssertParameter
 * compares both the value and whether the parameter stays configurable.
 */
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J12: the version 2.0 parameters.</summary>
    public class Version2ParameterTests
    {
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser inPort;
        private readonly IElementSuperUser outPort;
        private readonly IElementSuperUser inPdu;
        private readonly IElementSuperUser outPdu;
        private readonly IElementSuperUser inSignal;

        /// <summary>
        /// The out-port sends frame1 (static, with an update bit) with raw data; the in-ports receive frame2
        /// (dynamic on channel 2) with raw data and CRC. Both carry signal1, linearly coded (2x + 5, 8 bits).
        /// </summary>
        public Version2ParameterTests()
        {
            // AddTransmittingPort also provides frame1 and pdu1, which are looked up by id below.
            outPort = project.AddTransmittingPort();
            var kMatrix = project.KMatrix;
            var frame1 = kMatrix.Frame.GetEntity("frame1");
            var timing = kMatrix.AbsolutelyScheduledTiming.Generate("timing1");
            // Only frame1 gets a timing with a PDU update bit position, so the update-bit trace
            // flag is configurable on the out-port and not on the in-port.
            kMatrix.AbsolutelyScheduledTiming.Data.PDUUpdateBitPosition.SetValue(timing, (short)0);
            kMatrix.Frame.Relations.IsParentOfKMatrixAbsolutelyScheduledTiming.Add(timing, frame1);
            var frame2 = kMatrix.Frame.Generate("frame2");
            kMatrix.Frame.Data.FrameTriggeringType.SetValue(frame2, EFrameTriggeringType.CHANNEL_SPECIFIC);
            kMatrix.Frame.Data.FrameTriggeringTypeCh2.SetValue(frame2, EFrameTriggeringType.ShotCyclic);
            kMatrix.Frame.Data.FrameContentType.SetValue(frame2, EFrameContentType.EFrameContentType_Null);
            // This payload length of 16 is the value expected later as the in-PDU's maximum count
            // of received raw-data bytes.
            kMatrix.Frame.Data.PayloadLength.SetValue(frame2, 16u);
            var signal = kMatrix.Signal.Generate("signal1");
            var coding = kMatrix.Coding.Generate("coding1");
            var codingData = kMatrix.Coding.Data;
            codingData.InvalidValueCorrectness.SetValue(coding, true);
            codingData.IsPhysicalDataTypeUsable.SetValue(coding, true);
            codingData.CodedToPhysConversionType.SetValue(coding, ECodedToPhysConversionType.Linear);
            // N0 = 5 and N1 = 2 give the conversion 2x + 5, and PhysicalDataType UInt8 bounds the
            // physical result at 255.
            codingData.N0.SetValue(coding, 5.0);
            codingData.N1.SetValue(coding, 2.0);
            codingData.PhysicalDataType.SetValue(coding, EDataTypes.UInt8);
            kMatrix.Signal.Relations.IsParentOfKMatrixCoding.Add(coding, signal);

            // IsUsedAsAliveCounter on the out-port is what the alive-counter trace flag is
            // expected to follow.
            OldProject.Set(outPort, "GenerateTRCSignalVariable", true, "GenerateTRCFrameVariable", true, "IsUsedAsAliveCounter", true);
            outPdu = project.NodeData.GetElement("pdu1");
            OldProject.Set(outPdu, "ECUFrameRef", frame1, "TXRawDataSLGeneration", true);
            // The in-port reads its status port but does not trace frame variables; its PDU has
            // raw data on the receive side and CRC algorithm 1.
            inPort = project.Add("in", EElementType.HILInPort, project.Node, "GenerateTRCSignalVariable", true,
                "GenerateTRCFrameVariable", false, "ReadStatusPort", true);
            inPdu = project.Add("inPdu", EElementType.HILPDU, inPort, "ECUFrameRef", frame2, "RXRawDataSLGeneration", true,
                "TXRawDataSLGeneration", false, "RXCRCAlgorithmId", 1, "FlexRayKeyFrameType", EFlexRayKeySlotType.NoKeySlot);
            // The second in-port is connected to the same PDU and is the only one with
            // RXPayloadLengthPort set.
            var secondInPort = project.Add("in2", EElementType.HILInPort, project.Node, "GenerateTRCSignalVariable", false,
                "GenerateTRCFrameVariable", false, "ReadStatusPort", false, "RXPayloadLengthPort", true);
            project.NodeData.ConnectElements(secondInPort.Id, inPdu.Id);

            // Only the out signal has a validity port, which matches the validity flag being set
            // on the out-port and left null on the in-port.
            inSignal = Signal("in", inPort, signal, false);
            Signal("out", outPort, signal, true);
        }

        /// <summary>
        /// Adds a signal with no parent, coded initial value 10 and coded default 200, and connects
        /// it to a new signal instance under the given port.
        /// </summary>
        private IElementSuperUser Signal(string name, IElement port, TorneTec.Hbc.Data.IObjectBase signal, bool validityPort)
        {
            var hilSignal = project.Add(name + "Signal", EElementType.HILSignal, null, "ECUSignalRef", signal,
                "ValidityPort", validityPort, "CodedInitialValue", 10, "CodedDefaultValue", 200);
            project.NodeData.ConnectElements(hilSignal.Id, project.Add(name + "Pipeline", EElementType.HILSignalInstance, port).Id);
            return hilSignal;
        }

        /// <summary>
        /// Checking Configurable as well catches a flag that has the right value but is locked.
        /// </summary>
        private static void AssertParameter(IElement element, string name, object value, bool configurable)
        {
            Assert.Equal(value, element.GetParameter(name).Value);
            Assert.Equal(configurable, element.GetParameter(name).Configurable);
        }

        [Fact]
        public void TraceVariablesFollowThePortsAndTheirPdus()
        {
            project.Migration().UpdateVersion2_0Parameters(project.NodeData);

            AssertParameter(inPort, "GenerateTRCSignalValueVariables", true, true);
            AssertParameter(inPort, "GenerateTRCPDUUpdateBitVariables", false, false);
            // The in-port's raw-data and CRC flags are false, like its GenerateTRCFrameVariable,
            // even though its PDU generates raw data and has a CRC algorithm.
            AssertParameter(inPort, "GenerateTRCPDURawDataVariables", false, true);
            AssertParameter(inPort, "GenerateTRCPDUCRCVariables", false, true);
            // The status flag is true, matching the port's ReadStatusPort.
            AssertParameter(inPort, "GenerateTRCSignalStatusVariables", true, true);
            AssertParameter(inPort, "GenerateTRCPDUReceiveStatusVariables", false, true);
            Assert.Null(inPort.GetParameter("GenerateTRCSignalValidityVariables").Value);

            AssertParameter(outPort, "GenerateTRCSignalValidityVariables", true, true);
            AssertParameter(outPort, "GenerateTRCPDUUpdateBitVariables", false, true);
            // The out-port traces frame variables, so its raw-data flag is expected to be true.
            AssertParameter(outPort, "GenerateTRCPDURawDataVariables", true, true);
            // The CRC flag on the transmitting side is false and locked, unlike on the in-port.
            AssertParameter(outPort, "GenerateTRCPDUCRCVariables", false, false);
            AssertParameter(outPort, "GenerateTRCSignalAliveCounterVariables", true, true);
            AssertParameter(outPort, "GenerateTRCPDUTXControlVariables", false, true);
        }

        [Fact]
        public void PhysicalValuesRawDataBytesInitFlagsAndPayloadLengthPortsAreSet()
        {
            project.Migration().UpdateVersion2_0Parameters(project.NodeData);

            // 2 * 10 + 5, and 2 * 200 + 5 clamped to the 8-bit maximum.
            AssertParameter(inSignal, "PhysicalInitialValue", 25.0, true);
            // 2 * 200 + 5 = 405, which is clamped to the UInt8 maximum of 255.
            AssertParameter(inSignal, "PhysicalDefaultValue", 255.0, true);
            AssertParameter(inPdu, "MaxNumberOfSLRXRawDataBytes", 16u, true);
            AssertParameter(outPdu, "MaxNumberOfSLTXRawDataBytes", 8u, true);
            // Both init flags are set on the out-PDU, which has TX raw data generation on.
            AssertParameter(outPdu, "InitSLModelStartHWEnable", true, true);
            AssertParameter(outPdu, "InitSLModelStartSWEnable", true, true);
            // The in-PDU, which generates only RX raw data, is left without the init flag.
            Assert.Null(inPdu.GetParameter("InitSLModelStartHWEnable").Value);
            // The first in-port is expected to end with the payload-length port set, which it did
            // not have before; only the second in-port, which shares its PDU, had it.
            Assert.Equal(true, inPort.GetParameter("RXPayloadLengthPort").Value);
        }
    }
}
