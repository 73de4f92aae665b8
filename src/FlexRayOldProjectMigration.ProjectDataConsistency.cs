/*
 * Checks the HIL configuration elements in the node data against the K-matrix entities they
 * reference before an old FlexRay project is migrated, and corrects some of them where it can. If
 * the first root node has no KMatrixCluster, the reference checks are skipped. Otherwise the XCP
 * master node must exist as an ECU, and then the cluster parameters are compared and passes run
 * over PDU, signal instance, port and signal elements. Mismatched references clear the result and
 * send important messages through m_SendMessage. Key-slot types, coded values and validity ports
 * are instead rewritten in place with informational messages.
 */
#region System usings

using System;
using System.Linq;

/* torneTec Foundations */


/* FlexRay data model */

using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

#endregion System usings

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>Represents the actual FlexRay project migration tool to upgrade old FlexRay project files (prior to MD4).</summary>
    public partial class FlexRayOldProjectMigration
    {
        #region Private methods

        /// <summary>
        /// Returns false when the XCP master node is missing, when the cluster comparison fails or
        /// when any reference check fails. silentMode suppresses most messages, but the
        /// missing-signal messages of the per-frame and multiplexer passes are sent in either mode.
        /// The method also writes corrected parameter values into the node data, so calling it has
        /// side effects even when it returns true.
        /// </summary>
        internal bool CheckProjectDataConsistency(bool silentMode)
        {
            /* remark: If inconsistencies may be corrected with a reasonable amount of effort, this is done.
             * If such inconsistencies may not be corrected, it is checked whether the consistency of the data
             * may be established manually. */

            /* set true if consistency has been established */
            var ret = true;

            // Cleared only when the cluster's XCPMasterNodeId names no ECU in the K-matrix. A
            // false value then forces ret to false, which skips every later check, including the
            // payload check at the end.
            var allSettingsFilesExist = true;

            // Relation and data accessors are fetched once here and reused by the passes below.
            IKMatrixRootRelations rootRelations = kMatrixData.Entities.Root.Relations;
            IKMatrixFrameRelations frameRelations = kMatrixData.Entities.Frame.Relations;
            IKMatrixSignalInstanceRelations signInstRelations = kMatrixData.Entities.SignalInstance.Relations;
            IKMatrixFrameMultiplexerRelations frameMultiplexerRelations = kMatrixData.Entities.FrameMultiplexer.Relations;
            IKMatrixSubFrameRelations subFrameRelations = kMatrixData.Entities.SubFrame.Relations;
            IKMatrixInPortRelations inPortRelations = kMatrixData.Entities.InPort.Relations;
            IKMatrixECUData eCUData = kMatrixData.Entities.ECU.Data;
            IKMatrixOutPortRelations outPortRelations = kMatrixData.Entities.OutPort.Relations;
            IKMatrixFrameData kMatrixFrameData = kMatrixData.Entities.Frame.Data;
            IKMatrixSignalRelations signalRelations = kMatrixData.Entities.Signal.Relations;
            IKMatrixCodingData kMatrixCodingData = kMatrixData.Entities.Coding.Data;
            IKMatrixSignalData kMatrixSignalData = kMatrixData.Entities.Signal.Data;

            // First() throws if the root has no top node, so a K-matrix with at least one root
            // node is a precondition.
            var topNode = kMatrixData.Entities.Root.TopNodes.First();

            // With no KMatrixCluster under the first root node, ret stays true and all reference
            // checks are skipped. Only the payload-length pass at the end still runs.
            if (rootRelations.IsParentOfKMatrixCluster.Children(topNode).Count() == 0)
            {
                /* If there is no KMatrixCluster, new FlexRay project migration features are not used. */
                ret = true;
            }
            else
            {
                /* Update */
                RefreshAfterECUNetworkRead();

                foreach (IElement signalConfigElement in m_torneTecNodeData.GetElements(EElementType.HILSignal))
                {
                    // ReSharper disable once UnusedVariable
                    var settings = (IElement)signalConfigElement;
                }

                foreach (IElement signalInstanceConfigElement in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                {
                    // ReSharper disable once UnusedVariable
                    var settingsGroup = (IElement)signalInstanceConfigElement;
                }

                foreach (IElement frameConfigElement in m_torneTecNodeData.GetElements(EElementType.HILPDU))
                {
                    // ReSharper disable once UnusedVariable
                    var frameSettings = (IElement)frameConfigElement;
                }

                foreach (IElement ecuConfig in m_torneTecNodeData.GetElements(EElementType.HILInPort))
                {
                    // These conversions throw on a missing or non-boolean value, so every
                    // HILInPort element must carry both parameters even though the results are not
                    // used.
                    var isSimulated = Convert.ToBoolean(ecuConfig.GetParameter("IsSimulated").Value, formatProvider);
                    var isMonitored = Convert.ToBoolean(ecuConfig.GetParameter("IsMonitored").Value, formatProvider);
                }

                foreach (IElement element in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
                {
                    // ReSharper disable once UnusedVariable
                    var outPortConfig = (IElement)element;
                }

                // Only the first HILCluster element is used, and indexing with [0] throws when
                // there is none. A null XCPMasterNodeId value skips the master-node check
                // entirely.
                IElement cluster = m_torneTecNodeData.GetElements(EElementType.HILCluster)[0];
                var xCPMasterNodeId = cluster.GetParameter("XCPMasterNodeId");
                var masterNodeMismatch = false;
                if (xCPMasterNodeId.Value != null)
                {
                    // The stored value goes through ToString() before the lookup, so a non-string
                    // value must format exactly to an ECU entity id to count as present.
                    if (
                        !kMatrixData.Entities.ECU.ContainsEntity(xCPMasterNodeId.Value.ToString()))
                    {
                        masterNodeMismatch = true;
                    }

                    if (masterNodeMismatch)
                    {
                        allSettingsFilesExist = false;
                        if (!silentMode)
                        {
                            // The unknown master node id is reported only outside silent mode; the
                            // result becomes false either way.
                            m_SendMessage(
                                MessageIDList.FIBEXData_PerformMigration_MasterNodeIsNotAvailable,
                                MessagePriority.important,
                                this,
                                xCPMasterNodeId.Value);
                        }
                    }
                }

                // Failing the master-node check ends the checks here: ret becomes false, and both
                // the block below and the final payload pass are skipped.
                if (!allSettingsFilesExist)
                {
                    ret = false;
                }

                if (ret)
                {
                    // First() requires at least one cluster top node in the K-matrix.
                    var kMatrixCluster = kMatrixData.Entities.Cluster.TopNodes.First();
                    // This overwrites ret rather than combining it, but ret can only be true at
                    // this point, so the result of the cluster comparison is kept and the frame
                    // checks below can only turn it to false.
                    ret = CompareClusterParameters(cluster, kMatrixCluster, silentMode);

                    // Per-frame pass. A HILPDU element is checked only if it has a simulated
                    // out-port parent. Every K-matrix signal instance of its referenced frame that
                    // belongs to that device and channel must then have a matching
                    // HILSignalInstance child.
                    foreach (IElement frameConfig in m_torneTecNodeData.GetElements(EElementType.HILPDU))
                    {
                        var found = false;
                        // Both stay null when no simulated out-port parent exists. channelId also
                        // stays null when the out-port has no HILChannel parent, and these values
                        // are passed on unchanged to IsSignalInstanceOfConfiguredFrame.
                        string deviceId = null;
                        string channelId = null;
                        // Only the first simulated out-port parent is used. Its ECU id and first
                        // HILChannel parent define which signal instances count as belonging to
                        // this frame configuration.
                        foreach (IElement busSimDevice in frameConfig.GetParents(EElementType.HILOutPort))
                        {
                            // The unboxing cast throws if IsSimulated is null or not a bool, so
                            // every out-port parent of a PDU must carry that parameter.
                            if ((bool)busSimDevice.GetParameter("IsSimulated").Value)
                            {
                                deviceId = busSimDevice.GetParameter("ECUId").Value as string;

                                IElement channel = null;
                                var parents = busSimDevice.GetParents(EElementType.HILChannel);
                                if (parents != null && parents.Count > 0)
                                {
                                    channel = parents[0];
                                }

                                if (channel != null)
                                {
                                    channelId = channel.Id;
                                }

                                found = true;
                                break;
                            }
                        }

                        if (found)
                        {
                            var frame = (TorneTec.Hbc.Data.IObjectBase)frameConfig.GetParameter("ECUFrameRef").Value;
                            // Each frame is checked from a clean ret; the earlier result is
                            // folded back in after the frame.
                            var retBeforeFrame = ret;
                            ret = true;

                            foreach (var sgInst in frameRelations.IsParentOfKMatrixSignalInstance.Children(frame))
                            {
                                if (
                                    IsSignalInstanceOfConfiguredFrame(
                                        sgInst,
                                        deviceId,
                                        channelId))
                                {
                                    // Instances that sit in a subframe are skipped here; the
                                    // multiplexer pass below checks them with its own rules.
                                    if (!signInstRelations.IsChildOfKMatrixSubFrame.Children(sgInst).Any())
                                    {
                                        var signalFound = false;
                                        // A linear search over the PDU's HILSignalInstance
                                        // children for one whose ECUSignalInstanceRef is this very
                                        // instance, compared with ==.
                                        foreach (IElement signalConfig in frameConfig.GetChildren(EElementType.HILSignalInstance))
                                        {
                                            if (
                                                (TorneTec.Hbc.Data.IObjectBase)signalConfig.GetParameter("ECUSignalInstanceRef").Value == sgInst)
                                            {
                                                signalFound = true;
                                                break;
                                            }
                                        }

                                        if (!signalFound)
                                        {
                                            ret = false;
                                            // Sent without a silentMode check, so this report
                                            // appears even in silent mode. The break stops at the
                                            // first missing instance of the frame.
                                            m_SendMessage(
                                                MessageIDList.FIBEXData_PerformMigration_Frame_MissingSignal_FIBEX,
                                                MessagePriority.important,
                                                this,
                                                frameConfig.ShortName);
                                            break;
                                        }
                                    }
                                }

                                // Leaves the instance loop once this frame has failed, so each
                                // frame reports at most one missing plain signal.
                                if (!ret)
                                {
                                    break;
                                }
                            }

                            // Multiplexed instances are checked only when every plain instance of
                            // the frame was configured.
                            if (ret)
                            {
                                /* multiplexer signals */
                                foreach (var sigMultiplexer in frameRelations.IsParentOfKMatrixFrameMultiplexer.Children(frame))
                                {
                                    // These flags are kept across all subframes of one
                                    // multiplexer. The multiplexer fails when at least one
                                    // instance belongs to this device and channel but none of
                                    // them, in any subframe, is configured.
                                    var signalInstanceNotFound = true;
                                    var anySignalInstanceConfigured = false;

                                    foreach (var multiplexedSubFrame in frameMultiplexerRelations.IsParentOfKMatrixSubFrame.Children(sigMultiplexer))
                                    {
                                        // Per-subframe flags. foundSignalInstance and
                                        // foundOneSignalInstance are set in the same step and are
                                        // not reset between instances, so once one instance of the
                                        // subframe is configured both stay true.
                                        // firstSignalInstanceFound turns false only when the first
                                        // instance that belongs to this device and channel is not
                                        // configured.
                                        var foundSignalInstance = false;
                                        var isFirstSignalInstance = true;
                                        var foundOneSignalInstance = false;
                                        var firstSignalInstanceFound = true;

                                        foreach (var multiplexedSignalInstance in subFrameRelations.IsParentOfKMatrixSignalInstance.Children(multiplexedSubFrame))
                                        {
                                            var isSignalInstanceToConfiguredFrame = IsSignalInstanceOfConfiguredFrame(
                                                multiplexedSignalInstance,
                                                deviceId,
                                                channelId);

                                            if (isSignalInstanceToConfiguredFrame)
                                            {
                                                anySignalInstanceConfigured = true;
                                                foreach (IElement signalConfig in frameConfig.GetChildren(EElementType.HILSignalInstance))
                                                {
                                                    if ((TorneTec.Hbc.Data.IObjectBase)signalConfig.GetParameter("ECUSignalInstanceRef").Value == multiplexedSignalInstance)
                                                    {
                                                        signalInstanceNotFound = false;
                                                        foundOneSignalInstance = true;
                                                        foundSignalInstance = true;
                                                        break;
                                                    }
                                                }

                                                // Because both found flags are set together, this
                                                // condition fails the frame when the subframe's
                                                // first relevant instance was unconfigured and a
                                                // later one is configured. Example: with A not
                                                // configured and then B configured, B triggers the
                                                // report. With A configured and then B not
                                                // configured, nothing is reported, because the flags
                                                // from A are still set.
                                                if ((foundOneSignalInstance && !foundSignalInstance)
                                                    || (foundOneSignalInstance && foundSignalInstance && !firstSignalInstanceFound))
                                                {
                                                    ret = false;
                                                    // Also sent in silent mode. The break leaves only
                                                    // this subframe's instance loop. Later subframes of
                                                    // the same multiplexer are still scanned and may
                                                    // report again before the ret check below stops the
                                                    // multiplexer loop.
                                                    m_SendMessage(
                                                        MessageIDList.FIBEXData_PerformMigration_Frame_MissingSignal_FIBEX,
                                                        MessagePriority.important,
                                                        this,
                                                        frameConfig.ShortName);
                                                    break;
                                                }

                                                // Records, for the first relevant instance only,
                                                // whether it was configured; later instances leave
                                                // firstSignalInstanceFound unchanged.
                                                if (isFirstSignalInstance)
                                                {
                                                    isFirstSignalInstance = false;
                                                    if (!foundSignalInstance)
                                                    {
                                                        firstSignalInstanceFound = false;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The ret term keeps a multiplexer that already reported
                                    // inside a subframe from reporting a second time here.
                                    if (signalInstanceNotFound && anySignalInstanceConfigured && ret)
                                    {
                                        ret = false;
                                        m_SendMessage(
                                            MessageIDList.FIBEXData_PerformMigration_Frame_MissingSignal_FIBEX,
                                            MessagePriority.important,
                                            this,
                                            frameConfig.ShortName);
                                        break;
                                    }

                                    if (!ret)
                                    {
                                        break;
                                    }
                                }
                            }
                            // Folds the frame result into the running result, so a frame that
                            // passes cannot undo an earlier failure.
                            ret = ret && retBeforeFrame;
                        }
                    }

                    // Each HILSignalInstance must sit under a HILSignal whose ECUSignalRef is the
                    // K-matrix signal that owns the referenced instance. [0] throws when the
                    // parent is missing, and First() throws when the owning signal is missing.
                    foreach (IElement signalInstanceConfig in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        var signalInstance =
                            (TorneTec.Hbc.Data.IObjectBase)signalInstanceConfig.GetParameter("ECUSignalInstanceRef").Value;
                        var signalConfig = signalInstanceConfig.GetParents(EElementType.HILSignal)[0];
                        var signal = signInstRelations.IsChildOfKMatrixSignal.Children(signalInstance).First();
                        if ((TorneTec.Hbc.Data.IObjectBase)signalConfig.GetParameter("ECUSignalRef").Value != signal)
                        {
                            ret = false;
                            if (!silentMode)
                            {
                                m_SendMessage(
                                    MessageIDList.FIBEXData_PerformMigration_DataPool_DataPoolSignal_WrongSignalId_FIBEX,
                                    MessagePriority.important,
                                    this,
                                    signalInstanceConfig.Id,
                                    signalConfig.ShortName);
                            }
                        }
                    }

                    // The same rule for frames: the first HILPDU parent must reference the frame
                    // that owns the signal instance.
                    foreach (IElement signalInstanceConfig in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        var signalInstance =
                            (TorneTec.Hbc.Data.IObjectBase)signalInstanceConfig.GetParameter("ECUSignalInstanceRef").Value;
                        var frameConfig = signalInstanceConfig.GetParents(EElementType.HILPDU)[0];
                        var frame = signInstRelations.IsChildOfKMatrixFrame.Children(signalInstance).First();

                        if (
                            (TorneTec.Hbc.Data.IObjectBase)frameConfig.GetParameter("ECUFrameRef").Value != frame)
                        {
                            ret = false;
                            if (!silentMode)
                            {
                                // The HILSignal parent is looked up only to name the signal in the
                                // message.
                                var signalConfig = signalInstanceConfig.GetParents(EElementType.HILSignal)[0];

                                m_SendMessage(
                                    MessageIDList.FIBEXData_PerformMigration_DataPool_DataPoolSignal_WrongFrameRefId_FIBEX,
                                    MessagePriority.important,
                                    this,
                                    signalConfig.ShortName,
                                    frameConfig.ShortName);
                            }
                        }
                    }

                    // Rule for in-port devices: a monitored device must point at one of the
                    // instance's K-matrix out-ports, and a simulated one at one of its in-ports.
                    // IsMonitored wins when both flags are true. A device with neither flag set
                    // always counts as a mismatch.
                    foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        var signalInst = (TorneTec.Hbc.Data.IObjectBase)settings.GetParameter("ECUSignalInstanceRef").Value;

                        foreach (var deviceConfig in settings.GetParents(EElementType.HILInPort))
                        {
                            var signalFound = false;

                            if ((bool)deviceConfig.GetParameter("IsMonitored").Value)
                            {
                                // The loop does not break on a match, so every port is scanned;
                                // only whether any port equals ECUPortRef matters.
                                foreach (var signalInstOutPort in signInstRelations.IsChildOfKMatrixOutPort.Children(signalInst))
                                {
                                    if ((TorneTec.Hbc.Data.IObjectBase)deviceConfig.GetParameter("ECUPortRef").Value == signalInstOutPort)
                                    {
                                        signalFound = true;
                                    }
                                }
                            }
                            else if ((bool)deviceConfig.GetParameter("IsSimulated").Value)
                            {
                                foreach (var signalInstInPort in signInstRelations.IsChildOfKMatrixInPort.Children(signalInst))
                                {
                                    if ((TorneTec.Hbc.Data.IObjectBase)deviceConfig.GetParameter("ECUPortRef").Value == signalInstInPort)
                                    {
                                        signalFound = true;
                                    }
                                }
                            }

                            if (!signalFound)
                            {
                                ret = false;
                                if (!silentMode)
                                {
                                    var signalConfig = settings.GetParents(EElementType.HILSignal)[0];
                                    m_SendMessage(
                                        MessageIDList.FIBEXData_PerformMigration_Frame_Signal_IncorrectPortId_FIBEX,
                                        MessagePriority.important,
                                        this,
                                        signalConfig.ShortName,
                                        deviceConfig.GetParameter("ECUPortId").Value.ToString());
                                    // Outside silent mode, only the first failing device of this
                                    // signal instance is reported; silent mode keeps scanning. ret
                                    // is false either way.
                                    break;
                                }
                            }
                        }
                    }

                    // Out-port devices of a signal instance have no mode flag: ECUPortRef must be
                    // one of the instance's K-matrix out-ports.
                    foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        var signalInst = (TorneTec.Hbc.Data.IObjectBase)settings.GetParameter("ECUSignalInstanceRef").Value;

                        foreach (var deviceConfig in settings.GetParents(EElementType.HILOutPort))
                        {
                            var signalFound = false;

                            foreach (var signalInstOutPort in signInstRelations.IsChildOfKMatrixOutPort.Children(signalInst))
                            {
                                if ((TorneTec.Hbc.Data.IObjectBase)deviceConfig.GetParameter("ECUPortRef").Value == signalInstOutPort)
                                {
                                    signalFound = true;
                                }
                            }

                            if (!signalFound)
                            {
                                ret = false;
                                if (!silentMode)
                                {
                                    var signalConfig = settings.GetParents(EElementType.HILSignal)[0];
                                    m_SendMessage(
                                        MessageIDList.FIBEXData_PerformMigration_Frame_PhysicalSignal_IncorrectPortId_FIBEX,
                                        MessagePriority.important,
                                        this,
                                        signalConfig.ShortName,
                                        deviceConfig.GetParameter("ECUPortId").Value.ToString());
                                    break;
                                }
                            }
                        }
                    }

                    // The frame-level version of the in-port rule above. It uses the frame's
                    // out-ports for monitored devices and its in-ports for simulated ones, and a
                    // device with neither flag set fails.
                    foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.HILPDU))
                    {
                        var frame = (TorneTec.Hbc.Data.IObjectBase)settings.GetParameter("ECUFrameRef").Value;

                        foreach (var deviceConfig in settings.GetParents(EElementType.HILInPort))
                        {
                            var frameFound = false;
                            if ((bool)deviceConfig.GetParameter("IsMonitored").Value)
                            {
                                foreach (var frameOutPort in frameRelations.IsChildOfKMatrixOutPort.Children(frame))
                                {
                                    if ((TorneTec.Hbc.Data.IObjectBase)deviceConfig.GetParameter("ECUPortRef").Value == frameOutPort)
                                    {
                                        frameFound = true;
                                    }
                                }
                            }
                            else if ((bool)deviceConfig.GetParameter("IsSimulated").Value)
                            {
                                foreach (var frameInPort in frameRelations.IsChildOfKMatrixInPort.Children(frame))
                                {
                                    if ((TorneTec.Hbc.Data.IObjectBase)deviceConfig.GetParameter("ECUPortRef").Value == frameInPort)
                                    {
                                        frameFound = true;
                                    }
                                }
                            }

                            if (!frameFound)
                            {
                                ret = false;
                                if (!silentMode)
                                {
                                    m_SendMessage(
                                        MessageIDList.FIBEXData_PerformMigration_Frame_IncorrectPortId_FIBEX,
                                        MessagePriority.important,
                                        this,
                                        settings.ShortName,
                                        deviceConfig.GetParameter("ECUPortId").Value.ToString());
                                    break;
                                }
                            }
                        }
                    }

                    // The frame-level version of the out-port rule: ECUPortRef must be one of the
                    // frame's K-matrix out-ports.
                    foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.HILPDU))
                    {
                        var frame = (TorneTec.Hbc.Data.IObjectBase)settings.GetParameter("ECUFrameRef").Value;

                        foreach (var deviceConfig in settings.GetParents(EElementType.HILOutPort))
                        {
                            var frameFound = false;

                            foreach (var frameOutPort in frameRelations.IsChildOfKMatrixOutPort.Children(frame))
                            {
                                if ((TorneTec.Hbc.Data.IObjectBase)deviceConfig.GetParameter("ECUPortRef").Value == frameOutPort)
                                {
                                    frameFound = true;
                                }
                            }

                            if (!frameFound)
                            {
                                ret = false;
                                if (!silentMode)
                                {
                                    m_SendMessage(
                                        MessageIDList.FIBEXData_PerformMigration_Frame_PhysicalFrame_IncorrectPortId_FIBEX,
                                        MessagePriority.important,
                                        this,
                                        settings.ShortName,
                                        deviceConfig.GetParameter("ECUPortId").Value.ToString());
                                    break;
                                }
                            }
                        }
                    }

                    // Each in-port device is validated on its own: the port's kind must fit the
                    // flags, and the port must belong to the ECU in ECURef. A device flagged both
                    // simulated and monitored needs a port that both the InPort and OutPort
                    // entities can handle.
                    foreach (IElement deviceSettings in m_torneTecNodeData.GetElements(EElementType.HILInPort))
                    {
                        var port = (TorneTec.Hbc.Data.IObjectBase)deviceSettings.GetParameter("ECUPortRef").Value;
                        var ecu = (TorneTec.Hbc.Data.IObjectBase)deviceSettings.GetParameter("ECURef").Value;

                        var portIsCorrect = true;
                        // The (bool) casts throw if IsSimulated or IsMonitored is null, so both
                        // must be set on every in-port element.
                        if ((bool)deviceSettings.GetParameter("IsSimulated").Value)
                        {
                            // is simulated, so the port has to be an inPort
                            if (!kMatrixData.Entities.InPort.CanHandleEntity(port))
                            {
                                portIsCorrect = false;
                            }
                        }

                        if ((bool)deviceSettings.GetParameter("IsMonitored").Value)
                        {
                            // is monitored, so the port has to be an outPort
                            if (!kMatrixData.Entities.OutPort.CanHandleEntity(port))
                            {
                                portIsCorrect = false;
                            }
                        }

                        // First() throws for a port with no owning ECU, and only that first ECU is
                        // compared with ECURef.
                        var abstractPortRelations = kMatrixData.Entities.AbstractPort.Relations;
                        if (
                            abstractPortRelations.IsChildOfKMatrixECU.Children(port).First() != ecu)
                        {
                            portIsCorrect = false;
                        }

                        if (!portIsCorrect)
                        {
                            ret = false;
                            if (!silentMode)
                            {
                                m_SendMessage(
                                    MessageIDList.FIBEXData_PerformMigration_Device_IncorrectPortId_FIBEX,
                                    MessagePriority.important,
                                    this,
                                    eCUData.ShortName.GetValue(ecu),
                                    deviceSettings.GetParameter("ECUPortId").Value.ToString());
                                // This break leaves the loop over all in-port devices, so outside
                                // silent mode only the first wrong device is reported; silent mode
                                // checks them all.
                                break;
                            }
                        }
                    }

                    // Out-port devices need a port that the OutPort entity can handle and that
                    // belongs to the ECU in ECURef. As above, outside silent mode the loop stops
                    // after the first report.
                    foreach (IElement xpSettings in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
                    {
                        var port = (TorneTec.Hbc.Data.IObjectBase)xpSettings.GetParameter("ECUPortRef").Value;
                        var ecu = (TorneTec.Hbc.Data.IObjectBase)xpSettings.GetParameter("ECURef").Value;

                        var portIsCorrect = true;
                        if (!kMatrixData.Entities.OutPort.CanHandleEntity(port))
                        {
                            portIsCorrect = false;
                        }

                        if (
                            outPortRelations.IsChildOfKMatrixECU.Children(port).First() != ecu)
                        {
                            portIsCorrect = false;
                        }

                        if (!portIsCorrect)
                        {
                            ret = false;
                            if (!silentMode)
                            {
                                m_SendMessage(
                                    MessageIDList.FIBEXData_PerformMigration_DataPool_ExchangeSignal_IncorrectPortId_FIBEX,
                                    MessagePriority.important,
                                    this,
                                    eCUData.ShortName.GetValue(ecu),
                                    xpSettings.GetParameter("ECUPortId").Value.ToString());
                                break;
                            }
                        }
                    }

                    // Key-slot pass: sets FlexRayKeyFrameType from the frame's sync and startup
                    // flags and decides whether it stays configurable. These changes only send
                    // informational messages and never change ret.
                    foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.HILPDU))
                    {
                        var frame = (TorneTec.Hbc.Data.IObjectBase)settings.GetParameter("ECUFrameRef").Value;

                        // A null KeySlotWasUsed leaves FlexRayKeyFrameType untouched here; only
                        // its Configurable flag is updated further down.
                        if (settings.GetParameter("KeySlotWasUsed").Value != null)
                        {
                            if (settings.GetParameter("KeySlotWasUsed").Configurable)
                            {
                                // A frame that is neither a sync nor a startup frame cannot keep a
                                // key slot, so its removal is announced whatever KeySlotWasUsed
                                // holds.
                                if (
                                    !kMatrixFrameData.IsSyncFrame.GetValue(frame).Value)
                                {
                                    if (!kMatrixFrameData.IsStartUpFrame.GetValue(frame).Value)
                                    {
                                        if (!silentMode)
                                        {
                                            m_SendMessage(
                                                MessageIDList.FIBEXData_PerformMigration_RemoveUsedKeySlotId,
                                                MessagePriority.Information,
                                                this,
                                                eCUData.ShortName.GetValue(frame));
                                        }
                                    }
                                }

                                // Example: a used key slot on a frame that is both a sync and a
                                // startup frame becomes StartupAndSyncFrame. A sync-only frame
                                // becomes SyncFrame. Anything else becomes NoKeySlot.
                                if ((bool)settings.GetParameter("KeySlotWasUsed").Value)
                                {
                                    if (kMatrixFrameData.IsSyncFrame.GetValue(frame).Value)
                                    {
                                        if (kMatrixFrameData.IsStartUpFrame.GetValue(frame).Value)
                                        {
                                            settings.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.StartupAndSyncFrame;
                                        }
                                        else
                                        {
                                            settings.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.SyncFrame;
                                        }
                                    }
                                    else
                                    {
                                        settings.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.NoKeySlot;
                                    }
                                }
                                else
                                {
                                    settings.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.NoKeySlot;
                                }
                            }
                            else
                            {
                                // When KeySlotWasUsed was not configurable, any sync or startup
                                // role of the frame is reported as an unused key slot, and the
                                // type is forced to NoKeySlot.
                                if (
                                    kMatrixFrameData.IsSyncFrame.GetValue(frame).Value
                                        || kMatrixFrameData.IsStartUpFrame.GetValue(frame).Value)
                                {
                                    if (!silentMode)
                                    {
                                        m_SendMessage(
                                            MessageIDList.FIBEXData_PerformMigration_UnusedKeySlotId,
                                            MessagePriority.Information,
                                            this,
                                            eCUData.ShortName.GetValue(frame));
                                    }
                                }

                                settings.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.NoKeySlot;
                            }
                        }

                        // Read again for each PDU, from the first HILCluster child of the root
                        // element rather than from the cluster element used above. Example: with
                        // 60 static slots, a frame in slot 60 gets a configurable key type and one
                        // in slot 61 does not.
                        var numberOfStaticSlots = Convert.ToUInt32(this.m_torneTecNodeData.GetRootElement().GetChildren(EElementType.HILCluster)[0].GetParameter("gNumberOfStaticSlots").Value, formatProvider);
                        var slotNumber = Convert.ToUInt32(kMatrixFrameData.SlotId.GetValue(frame), formatProvider);
                        if (slotNumber <= numberOfStaticSlots)
                        {
                            settings.GetParameter("FlexRayKeyFrameType").Configurable = true;
                        }
                        else
                        {
                            settings.GetParameter("FlexRayKeyFrameType").Configurable = false;
                        }
                        // Announces the removal when a key type other than NoKeySlot ends up on a
                        // slot above the static slot count, where it can no longer be configured.
                        if (settings.GetParameter("KeySlotWasUsed").Configurable && !settings.GetParameter("FlexRayKeyFrameType").Configurable && (EFlexRayKeySlotType)settings.GetParameter("FlexRayKeyFrameType").Value != EFlexRayKeySlotType.NoKeySlot && !silentMode)
                        {
                            m_SendMessage(
                                MessageIDList.FIBEXData_PerformMigration_RemoveUsedKeySlotId,
                                MessagePriority.Information,
                                this,
                                eCUData.ShortName.GetValue(frame));
                        }
                    }

                    // Coded default and initial values are checked against the signal's first
                    // K-matrix coding. A value that CheckValueCorrectness rejects with null is
                    // reset to 0 and reported as information, without changing ret.
                    // Value.ToString() throws if the stored value is null.
                    foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.HILSignal))
                    {
                        var sig = (TorneTec.Hbc.Data.IObjectBase)settings.GetParameter("ECUSignalRef").Value;
                        var coding = signalRelations.IsParentOfKMatrixCoding.Children(sig).First();
                        var dataType = kMatrixCodingData.CodedDataType.GetValue(coding).Value;
                        var length = Convert.ToUInt32(kMatrixCodingData.CodedBitLength.GetValue(coding), formatProvider);

                        if (
                            CheckValueCorrectness(
                                settings.GetParameter("CodedDefaultValue").Value.ToString(),
                                dataType,
                                length) == null)
                        {
                            settings.GetParameter("CodedDefaultValue").Value = 0;
                            if (!silentMode)
                            {
                                m_SendMessage(
                                    MessageIDList.FIBEXData_PerformMigration_InvalidDefaultValueOfSignal,
                                    MessagePriority.Information,
                                    this,
                                    kMatrixSignalData.ShortName.GetValue(sig));
                            }
                        }

                        if (
                            CheckValueCorrectness(
                                settings.GetParameter("CodedInitialValue").Value.ToString(),
                                dataType,
                                length) == null)
                        {
                            settings.GetParameter("CodedInitialValue").Value = 0;
                            if (!silentMode)
                            {
                                m_SendMessage(
                                    MessageIDList.FIBEXData_PerformMigration_InvalidInitValueOfSignal,
                                    MessagePriority.Information,
                                    this,
                                    kMatrixSignalData.ShortName.GetValue(sig));
                            }
                        }
                    }

                    // ValidityPort follows the coding's InvalidValueCorrectness flag. Without that
                    // flag, the port is switched off and locked; with it, a locked port is
                    // unlocked and keeps its current value.
                    foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.HILSignal))
                    {
                        var sig = (TorneTec.Hbc.Data.IObjectBase)settings.GetParameter("ECUSignalRef").Value;
                        var coding = signalRelations.IsParentOfKMatrixCoding.Children(sig).First();
                        var correctness =
                            kMatrixCodingData.InvalidValueCorrectness.GetValue(coding).Value;

                        if (settings.GetParameter("ValidityPort").Configurable)
                        {
                            if (!correctness)
                            {
                                settings.GetParameter("ValidityPort").Value = false;
                                settings.GetParameter("ValidityPort").Configurable = false;
                                if (!silentMode)
                                {
                                    m_SendMessage(
                                        MessageIDList.FIBEXData_PerformMigration_ValidityPortFalse,
                                        MessagePriority.Information,
                                        this,
                                        kMatrixSignalData.ShortName.GetValue(sig));
                                }
                            }
                        }
                        else if (correctness)
                        {
                            settings.GetParameter("ValidityPort").Configurable = true;
                            if (!silentMode)
                            {
                                m_SendMessage(
                                    MessageIDList.FIBEXData_PerformMigration_ValidityPortTrue,
                                    MessagePriority.Information,
                                    this,
                                    kMatrixSignalData.ShortName.GetValue(sig));
                            }
                        }
                    }
                }
            }

            // Also reached when the project has no KMatrixCluster. Oversize frames are only
            // reported, outside silent mode, and do not change the returned value.
            if (ret)
            {
                // Only HILPDU elements that are direct children of an ECUFrameConfigGroup are
                // checked here.
                foreach (IElement settings in m_torneTecNodeData.GetElements(EElementType.ECUFrameConfigGroup))
                {

                    foreach (IElement frameConfig in settings.GetChildren(EElementType.HILPDU))
                    {
                        if (!CheckCompatibilityOfFramePayloadLength(frameConfig))
                        {
                            if (!silentMode)
                            {
                                ReportSignalsOfTooBigPayloadFrame(frameConfig);
                            }
                        }
                    }
                }
            }

            return ret;
        }

        #endregion Private methods
    }
}
