/*
 * Builds a communication task that sends a static LPDU and receives a dynamic XCP LPDU, nests it
 * inside a dynamic-part application task, and adds a GST task. The tests check EstimateTaskWCET
 * for each board and communication controller type, the fixed table values, and RecalculateWCET,
 * which writes the estimate and may move the task's offset. Estimate fixes the I/O board and the
 * filter flag and passes the project's K-matrix data. The nested task's estimate feeds into the
 * application task's estimate.
 */
using System;
using System.Linq;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J8: WCET estimation and recalculation.</summary>
    public class WcetTests
    {
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser com;
        private readonly IElementSuperUser app;
        private readonly IElementSuperUser gst;

        /// <summary>
        /// A communication task that sends a static frame (16 bytes, 3 signals, every cycle) and receives a
        /// dynamic XCP frame (300 bytes, 2 signals, odd cycles), inside an application task, beside a GST task.
        /// </summary>
        public WcetTests()
        {
            project.Cluster.GetParameter("XCPMasterNodeId").Value = "ecu1";
            // Base cycle 0 with repetition 1 sends in every cycle, while base cycle 1 with
            // repetition 2 receives only in odd cycles, so the odd cycles carry both frames.
            var tx = Lpdu("Tx", 0, 1, 16u, 3, EFrameTriggeringType.eStatic, EFrameContentType.EFrameContentType_Null);
            var rx = Lpdu("Rx", 1, 2, 300u, 2, EFrameTriggeringType.CHANNEL_SPECIFIC, EFrameContentType.XCPOnDynamicPart);
            project.KMatrix.Frame.Data.FrameTriggeringTypeCh2.SetValue(project.KMatrix.Frame.GetEntity("frameRx"), EFrameTriggeringType.ShotEvent);

            // The adjustment factor 2.0 is the "times 2" in the estimate trace.
            com = project.Add("com", EElementType.TASKNORMAL, project.Node, "WCETAdjustmentFactor", 2.0, "CycleRepetition", 1, "BaseCycle", 0);
            var lpduTx = project.Add("lpTx", EElementType.HILLPDU, com, "ECULPDURef", tx, "CommonTXBufferMode", false);
            project.Add("ecuTx", EElementType.HILPDU, lpduTx, "ECUFrameRef", project.KMatrix.Frame.GetEntity("frameTx"));
            // Each LPDU is reached through a port with CCMembership 0, one for sending and one for
            // receiving.
            project.NodeData.ConnectElements(project.Add("outPort", EElementType.HILOutPort, com, "CCMembership", 0).Id, lpduTx.Id);
            var lpduRx = project.Add("lpRx", EElementType.HILLPDU, com, "ECULPDURef", rx);
            project.Add("ecuRx", EElementType.HILPDU, lpduRx, "ECUFrameRef", project.KMatrix.Frame.GetEntity("frameRx"));
            project.NodeData.ConnectElements(project.Add("inPort", EElementType.HILInPort, com, "CCMembership", 0).Id, lpduRx.Id);

            // FunctionWCET 100 is the fixed part of the application task's estimate, to which the
            // nested communication task's estimate is added.
            app = project.Add("app", EElementType.TASKDYNAMICPART, project.Node, "FunctionWCET", 100u, "WCETAdjustmentFactor", 1.0);
            project.NodeData.ConnectElements(app.Id, com.Id);
            gst = project.Add("gst", EElementType.TASKGST, project.Node, "WCETAdjustmentFactor", 1.0);
        }

        /// <summary>
        /// Creates a frame with the given triggering and content type and the given number of
        /// signal instances, then an LPDU with the cycle timing and payload, with the frame as its
        /// child.
        /// </summary>
        private IObjectBase Lpdu(string name, int baseCycle, int cycleRepetition, uint payload, int signalInstances,
            EFrameTriggeringType triggering, EFrameContentType content)
        {
            var kMatrix = project.KMatrix;
            var frame = kMatrix.Frame.Generate("frame" + name);
            kMatrix.Frame.Data.FrameTriggeringType.SetValue(frame, triggering);
            kMatrix.Frame.Data.FrameContentType.SetValue(frame, content);
            for (int i = 0; i < signalInstances; i++)
            {
                kMatrix.Frame.Relations.IsParentOfKMatrixSignalInstance.Add(kMatrix.SignalInstance.Generate(name + "si" + i), frame);
            }
            var lpdu = kMatrix.LPDU.Generate("lpdu" + name);
            kMatrix.LPDU.Data.BaseCycle.SetValue(lpdu, baseCycle);
            kMatrix.LPDU.Data.CycleRepetition.SetValue(lpdu, cycleRepetition);
            kMatrix.LPDU.Data.PayloadLength.SetValue(lpdu, payload);
            kMatrix.LPDU.Relations.IsParentOfKMatrixFrame.Add(frame, lpdu);
            return lpdu;
        }

        /// <summary>
        /// The master flag adds the time taken by the master service, shown in the GST test below.
        /// </summary>
        private uint Estimate(IElement task, ESupportedBoardType board, ESupportedCCType cc = ESupportedCCType.ERAY_OEM_FILTER_DISABLED, bool isMaster = false)
        {
            return FlexRayOldProjectMigration.EstimateTaskWCET(task, board, ESupportedIOBoardType.DS2671, cc, false, isMaster,
                project.Bdas.FlexRayDataModel.KMatrixData(null));
        }

        // DS1005, DS1006 and DS1401 hand on to the DS2510 figures; an unknown board takes DS1005 (GST: DS1401).
        // Communication task on DS2510: TX 8 words * 0.022 + 0.7661 + 3 signals; RX 127 words (payload capped at
        // 254) * 0.011 + 0.9746 + 2 signals; in odd cycles both: 3.454 + 16 = 19, times 2. On SCALEXIO 5.586 + 19.
        [Theory]
        [InlineData(ESupportedBoardType.DS1005, 38u, 154u, 44u)]
        [InlineData(ESupportedBoardType.DS1006, 38u, 154u, 44u)]
        [InlineData(ESupportedBoardType.DS1401, 38u, 154u, 44u)]
        [InlineData(ESupportedBoardType.SCALEXIO, 50u, 169u, 49u)]
        [InlineData((ESupportedBoardType)9, 38u, 154u, 44u)]
        public void TasksAreEstimatedWithTheBoardTimings(ESupportedBoardType board, uint comWcet, uint appWcet, uint gstWcet)
        {
            // The expected values point to rounding to the nearest whole before the factor is
            // applied: 19.454 gives 19 and 2 * 19 = 38; on SCALEXIO 24.586 gives 25 and 2 * 25 =
            // 50.
            Assert.Equal(comWcet, Estimate(com, board));
            // 100 + the communication task + the initial WCET.
            Assert.Equal(appWcet, Estimate(app, board));
            // Two tasks of the node besides the nested one, times the scale, plus the GST and interrupt times.
            Assert.Equal(gstWcet, Estimate(gst, board));
        }

        [Fact]
        public void InitialWcetMasterServiceTimeAndPayloadCapComeFromTheTables()
        {
            Assert.Equal(16, FlexRayOldProjectMigration.InitialWCET(ESupportedBoardType.DS1006));
            Assert.Equal(19, FlexRayOldProjectMigration.InitialWCET(ESupportedBoardType.SCALEXIO));
            // The undefined board 9 falls back to 16, the same as DS1005.
            Assert.Equal(16, FlexRayOldProjectMigration.InitialWCET((ESupportedBoardType)9));
            // A master adds 10 on DS1401 and 16 on SCALEXIO to the GST estimate.
            Assert.Equal(44u + 10u, Estimate(gst, ESupportedBoardType.DS1401, isMaster: true));
            Assert.Equal(49u + 16u, Estimate(gst, ESupportedBoardType.SCALEXIO, isMaster: true));
            // The MFR4200 caps the received payload at 32 bytes: 2.233 + 16 = 18, times 2.
            Assert.Equal(36u, Estimate(com, ESupportedBoardType.DS1005, ESupportedCCType.MFR4200_FILTER_DISABLED));
            // The node is not a task, so the estimate is refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => Estimate(project.Node, ESupportedBoardType.DS1005));
        }

        [Fact]
        public void RecalculateWritesWcetAndMovesFesAndIsrTaskOffsets()
        {
            project.Add("platform", EElementType.CN, null, "ConfigurationId", 0u).GetParameter("ConfigurationId").Configurable = false;
            // Setting the GST task's WCET and offset to 0 makes both the written estimate and the
            // moved offset visible.
            OldProject.Set(gst, "WCET", 0u, "Offset", 0u);
            var fes = project.Add("fes", EElementType.TASKNORMAL, project.Node, "WCETAdjustmentFactor", 1.0, "WCET", 10u, "Offset", 500u,
                "TaskType", ECommunciationTaskType.FES_StartA, "CycleRepetition", 1);
            OldProject.Set(app, "WCET", 0u, "Offset", 700u);
            var migration = project.Migration();

            migration.RecalculateWCET("gst");
            migration.RecalculateWCET("fes");
            migration.RecalculateWCET("app");

            // The ISR task ends where the cycle end margin begins: 5000 - 32 - 44.
            Assert.Equal(44u, gst.GetParameter("WCET").Value);
            Assert.Equal(4924u, gst.GetParameter("Offset").Value);
            // The FES start task keeps its end: 500 + 10 - 16.
            Assert.Equal(16u, fes.GetParameter("WCET").Value);
            Assert.Equal(494u, fes.GetParameter("Offset").Value);
            // The application task gets the same 154 as the DS estimate, and its offset stays at
            // 700, since only the ISR and FES start tasks are moved.
            Assert.Equal(154u, app.GetParameter("WCET").Value);
            Assert.Equal(700u, app.GetParameter("Offset").Value);
            // An unknown task id throws ElementDoesNotExistException instead of being skipped.
            Assert.Throws<ElementDoesNotExistException>(() => migration.RecalculateWCET("none"));
        }
    }
}
