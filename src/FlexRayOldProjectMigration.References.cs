/*
 * Re-links the elements of m_torneTecNodeData to entities in kMatrixData after an old project is
 * loaded, using the ID strings stored in each element's parameters.
 * RestoreReferencesBetweenDataStructures is the entry point. For FIBEX 3.x network files it first
 * rewrites stale ECUPortId values through RestoreMergedECUPortReferences and SetNewECUPortId,
 * which pick a replacement port by matching channel, signal instance, frame and LPDU. It then
 * resolves frames, signal instances, signals, in-ports, out-ports and LPDUs in that order, writing
 * each matching entity into a "…Ref" parameter. The first unresolved ID raises
 * ElementDoesNotExistException, so everything after it is left unresolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using TorneTec.Hbc.Data;


namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    public partial class FlexRayOldProjectMigration
    {
        #region methods without JIRA key

        /// <summary>
        /// BTS9700 added method for merging of ECU Port references
        /// </summary>
        private void RestoreMergedECUPortReferences(IElement HILPort)
        {
            // Both IDs are read before the existence check, but they are only used when the stored
            // port ID is no longer in AbstractPort. A port whose ID still resolves is left
            // untouched.
            string strIdECUPort = HILPort.GetParameter("ECUPortId").Value.ToString();
            string strIdECU = HILPort.GetParameter("ECUId").Value.ToString();

            //Check whether the ECU port exists
            if (!kMatrixData.Entities.AbstractPort.ContainsEntity(strIdECUPort))
            {
                //PORT DOES NOT EXIST

                //Get ECU Signal instance
                IObjectBase ECUSignalInstance = null;
                // The signal instance is optional. With no HILSignalInstance child,
                // ECUSignalInstance stays null and SetNewECUPortId skips the instance test. With a
                // child whose ID is unknown, the method returns and leaves the old port ID in
                // place.
                if (HILPort.GetChildren(EElementType.HILSignalInstance).Count > 0)
                {
                    // Only the first HILSignalInstance child is used, even if the port has
                    // several.
                    IElement ECUSignalInstanceELement = HILPort.GetChildren(torneTec.FlexRayMM.FlexRayDataModel.Interfaces.EElementType.HILSignalInstance)[0];
                    string IdECUSignalInstance = ECUSignalInstanceELement.GetParameter("ECUSignalInstanceId").Value.ToString();
                    if (kMatrixData.Entities.SignalInstance.ContainsEntity(IdECUSignalInstance))
                    {
                        //Instance exists
                        ECUSignalInstance = kMatrixData.Entities.SignalInstance.GetEntity(IdECUSignalInstance);
                    }
                    else
                    {
                        // Returning here keeps the stale ECUPortId, so the port loop in
                        // RestoreReferencesBetweenDataStructures later reports it and throws.
                        return;
                    }
                }

                //Get ECU Frame
                IElement ECUFrameELement = HILPort.GetChildren(EElementType.HILPDU)[0];
                // The frame, LPDU and ECU are all required. The code indexes [0] on the HILPDU and
                // HILLPDU children, so it assumes each port has at least one of each.
                string IdECUFrame = ECUFrameELement.GetParameter("ECUFrameId").Value.ToString();
                IObjectBase ECUFrame;
                if (kMatrixData.Entities.Frame.ContainsEntity(IdECUFrame))
                {
                    ECUFrame = kMatrixData.Entities.Frame.GetEntity(IdECUFrame);
                }
                else
                {
                    // A missing frame, LPDU or ECU aborts the rewrite in the same way as a missing
                    // signal instance.
                    return;
                }

                //Get ECULPDU
                IElement ECULPDUELement = HILPort.GetChildren(EElementType.HILLPDU)[0];
                string IdECULPDU = ECULPDUELement.GetParameter("ECULPDUId").Value.ToString();
                IObjectBase ECULPDU;
                if (kMatrixData.Entities.LPDU.ContainsEntity(IdECULPDU))
                {
                    ECULPDU = kMatrixData.Entities.LPDU.GetEntity(IdECULPDU);
                }
                else
                {
                    return;
                }

                //Get ECU
                IObjectBase ECUReference;
                // strIdECU comes from the port's own ECUId parameter, so the replacement port is
                // searched only among that ECU's ports.
                if (kMatrixData.Entities.ECU.ContainsEntity(strIdECU))
                {
                    ECUReference = kMatrixData.Entities.ECU.GetEntity(strIdECU);
                }
                else
                {
                    return;
                }

                //Adjust port type for monitored re- and transmitter
                EElementType PortType = HILPort.Type;
                //Adjust type for monitoring receiver
                if (PortType == EElementType.HILInPort)
                    if ((bool)HILPort.GetParameter("IsMonitored").Value)
                        PortType = EElementType.HILOutPort;

                // Before this call a monitored in-port is switched to HILOutPort, so it is matched
                // against the ECU's out-ports. For example, a HILInPort with IsMonitored true
                // searches IsParentOfKMatrixOutPort children, while an unmonitored one searches
                // IsParentOfKMatrixInPort children.
                SetNewECUPortId(HILPort, ECUSignalInstance, ECUFrame, ECULPDU, ECUReference, PortType);
            }

        }

        /// <summary>
        /// BTS9700 added method for merging of ECU Port references
        /// </summary>
        private void SetNewECUPortId(IElement HILPort, IObjectBase ECUSignalInstance, IObjectBase ECUFrame, IObjectBase ECULPDU, IObjectBase ECU, EElementType PortType)
        {
            // ecuPortList is only set for receiver and transmitter types; this method is only
            // reached from ports of those two types.
            IEnumerable<IObjectBase> ecuPortList = null;
            // The adjusted PortType chooses the relation, so it may differ from HILPort.Type for
            // monitored receivers.
            if (PortType == EElementType.HILInPort)
            {
                //Get Ports of the ECU
                ecuPortList = kMatrixData.Entities.ECU.Relations.IsParentOfKMatrixInPort.Children(ECU);
            }
            else if (PortType == EElementType.HILOutPort)
            {
                //Get Ports of the ECU
                ecuPortList = kMatrixData.Entities.ECU.Relations.IsParentOfKMatrixOutPort.Children(ECU);
            }

            string strPortChannelName = "";
            // A port without a HILChannel parent keeps an empty channel name, and every
            // candidate port then also gets an empty name, so the channel test matches them all.
            if (HILPort.GetParents(EElementType.HILChannel).Count() > 0)
            {
                // Only the first HILChannel parent is used, and its FlexRayChannelName is compared
                // against each candidate port's channel.
                strPortChannelName = HILPort.GetParents(EElementType.HILChannel)[0].
                    GetParameter("FlexRayChannelName").Value.ToString();
            }

            //Iterate over the Port list and check different parameter
            foreach (IObjectBase kMatrixECUPort in ecuPortList)
            {
                //First check the Channel
                string strChannelName = "";
                // The candidate's channel is read only when the HIL port itself has a channel.
                // First() expects every candidate port to have at least one channel child in
                // IsChildOfKMatrixChannel.
                if (HILPort.GetParents(EElementType.HILChannel).Count() > 0)
                {
                    IObjectBase Channel = kMatrixData.Entities.AbstractPort.Relations.IsChildOfKMatrixChannel.Children(kMatrixECUPort).First();

                    strChannelName = kMatrixData.Entities.Channel.Data.FlexRayChannelName.GetValue(Channel).ToString();
                }

                // string.Equals(string) is an ordinal, case-sensitive comparison, so channel names
                // must match exactly.
                if (strPortChannelName.Equals(strChannelName))
                {
                    //Second Check Instance
                    if (ECUSignalInstance == null ||
                        kMatrixData.Entities.AbstractPort.Relations.IsParentOfKMatrixSignalInstance.Children(kMatrixECUPort).Contains(ECUSignalInstance))
                    {
                        //Third check Frame
                        if (kMatrixData.Entities.AbstractPort.Relations.IsParentOfKMatrixFrame.Children(kMatrixECUPort).Contains(ECUFrame))
                        {
                            //Fourth check LPDU
                            if (kMatrixData.Entities.AbstractPort.Relations.IsParentOfKMatrixLPDU.Children(kMatrixECUPort).Contains(ECULPDU))
                            {
                                // The loop does not stop at the first match, so when several
                                // candidates pass all four tests the last one enumerated wins. The
                                // new ECUPortId is the candidate's Id value, which the later port
                                // loop then resolves.
                                HILPort.GetParameter("ECUPortId").Value = kMatrixData.Entities.AbstractPort.Data.Id.GetValue(kMatrixECUPort);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// BTS9700 added method for merging of ECU Port references
        /// </summary>
        private void RestoreMergedECUPortReferences()
        {
            //Iterate over the KMatrix Port Lists and check for relation errors
            foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILInPort))
            {
                // Each port is passed through the single-port overload, which changes only ports
                // whose ECUPortId no longer resolves. In-ports are handled before out-ports.
                RestoreMergedECUPortReferences(HILPort);
            }
            foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
            {
                RestoreMergedECUPortReferences(HILPort);
            }
        }
        #endregion

        #region methods with JIRA key
        /// <summary>
        /// silentMode suppresses the frame, signal instance, signal and LPDU messages but not the
        /// port and ECU messages. ignoreShortNameDifferences lets an ID match even when the stored
        /// short name differs from the entity's short name.
        /// </summary>
        public void RestoreReferencesBetweenDataStructures(bool silentMode, bool ignoreShortNameDifferences)
        {
            //BTS8367 
            //BTS9700 if clause added
            IObjectBase root = kMatrixData.Entities.Root.TopNodes.First();
            // First() takes the first top node as the root and expects the matrix to have one.
            IKMatrixRootData rootData = kMatrixData.Entities.Root.Data;
            // Port IDs are rewritten only when the root's format is "FIBEX" and its version starts
            // with "3.". For example, "3.1" qualifies but "2.0" or "4.0" does not. This must run
            // before the port loops, which rely on the rewritten ECUPortId values.
            if (rootData.ECUNetworkFileFormat.GetValue(root).Equals("FIBEX") &&
                rootData.ECUNetworkFileVersion.GetValue(root).StartsWith("3."))
            {
                RestoreMergedECUPortReferences();
            }

            // The flag is shared by the frame, signal and LPDU loops and is never reset. Every
            // place that sets it is followed by a throw in the same iteration, so it is always
            // false at the start of an iteration.
            bool missingElement = false;

            IKMatrixFrameData kmatrixFrameData = kMatrixData.Entities.Frame.Data;
            //BTS8367 start  
            //Iterate over the ECU Frame list and check for relation errors
            foreach (IElement ECUFrame in m_torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                // ECUFrameId on each HILPDU holds the ID of its frame entity.
                string strIdKMatrixFrame = ECUFrame.GetParameter("ECUFrameId").Value.ToString();
                if (!kMatrixData.Entities.Frame.ContainsEntity(strIdKMatrixFrame))
                {
                    //DID NOT FIND THE DESIRED FRAME
                    missingElement = true;
                }
                else
                {
                    IObjectBase kMatrixFrame = kMatrixData.Entities.Frame.GetEntity(strIdKMatrixFrame);
                    string frameShortName = kmatrixFrameData.ShortName.GetValue(kMatrixFrame);
                    // A frame that exists but has a different short name counts as missing unless
                    // ignoreShortNameDifferences is set.
                    if (!(ECUFrame.ShortName.Equals(frameShortName)) && !ignoreShortNameDifferences)
                    {
                        missingElement = true;
                    }
                    else
                    {
                        // The reference is written only after both the ID and the name check pass.
                        ECUFrame.GetParameter("ECUFrameRef").Value = kMatrixData.Entities.Frame.GetEntity(strIdKMatrixFrame);
                    }

                }

                if (missingElement)
                {
                    if (!silentMode)
                    {
                        // The specific message is sent when the ID belongs to some other element
                        // but not to a frame. A frame found only by a name mismatch fails this
                        // test, because it is a frame, and gets the generic message instead.
                        if ((kMatrixData.Entities.Element.ContainsEntity(strIdKMatrixFrame)) &&
                            (!kMatrixData.Entities.Frame.ContainsEntity(strIdKMatrixFrame)))
                        {
                            //Old project migration frame was exist as signal, but now it is frame
                            m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND_ELEMENT_SIGNAL, MessagePriority.Error, this, ECUFrame.ShortName);
                        }
                        else
                        {
                            m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND, MessagePriority.Error, this, ECUFrame.ShortName);
                        }
                    }
                    // The exception is thrown even in silent mode, so silentMode only hides the
                    // message and does not let processing continue.
                    throw new ElementDoesNotExistException(strIdKMatrixFrame);
                }
            }


            //Iterate over the ECU Signal Instance list and check for relation errors
            foreach (IElement ECUSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
            {
                // Signal instances are matched by ID alone, with no short name check.
                string strIdKMatrixSignalInstance = ECUSignalInstance.GetParameter("ECUSignalInstanceId").Value.ToString();
                if (!kMatrixData.Entities.SignalInstance.ContainsEntity(strIdKMatrixSignalInstance))
                {
                    if (!silentMode)
                    {
                        // The parent HILSignal is fetched only to name the element in the message,
                        // and it is assumed to exist.
                        IElement parentSignal = ECUSignalInstance.GetParents(EElementType.HILSignal)[0];
                        if ((kMatrixData.Entities.Element.ContainsEntity(strIdKMatrixSignalInstance)) &&
                            (!kMatrixData.Entities.SignalInstance.ContainsEntity(strIdKMatrixSignalInstance)))
                        {
                            //Old project migration signal instance was exist as signal, but now it is signal instance
                            m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_SIGNALINSTANCEREFERENCENOTFOUND_ELEMENT_SIGNAL, MessagePriority.Error, this, parentSignal.ShortName);
                        }
                        else
                        {
                            m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_SIGNALINSTANCEREFERENCENOTFOUND, MessagePriority.Error, this, parentSignal.ShortName);
                        }

                    }
                    // As with frames, the first unresolved signal instance stops the whole
                    // restore.
                    throw new ElementDoesNotExistException(strIdKMatrixSignalInstance);
                }
                // This line is reached only when the ID exists, because the branch above always
                // throws.
                ECUSignalInstance.GetParameter("ECUSignalInstanceRef").Value = kMatrixData.Entities.SignalInstance.GetEntity(strIdKMatrixSignalInstance);
            }

            //Iterate over the ECU Signal list and check for relation errors
            foreach (IElement ECUSignal in m_torneTecNodeData.GetElements(EElementType.HILSignal))
            {
                string strIdKMatrixSignal = ECUSignal.GetParameter("ECUSignalId").Value.ToString();
                // The signal data accessor is fetched again on every iteration. It is only needed
                // for the short name lookup.
                IKMatrixSignalData kmatrixSignalData = kMatrixData.Entities.Signal.Data;
                if (!kMatrixData.Entities.Signal.ContainsEntity(strIdKMatrixSignal))
                {
                    //DID NOT FIND THE DESIRED SIGNAL
                    missingElement = true;
                }
                else
                {
                    IObjectBase kMatrixSignal = kMatrixData.Entities.Signal.GetEntity(strIdKMatrixSignal);
                    string signalShortName = kmatrixSignalData.ShortName.GetValue(kMatrixSignal);
                    // Same rule as for frames: a name mismatch fails unless
                    // ignoreShortNameDifferences is set.
                    if (!(ECUSignal.ShortName.Equals(signalShortName)) && !ignoreShortNameDifferences)
                    {
                        missingElement = true;
                    }
                    else
                    {
                        ECUSignal.GetParameter("ECUSignalRef").Value = kMatrixData.Entities.Signal.GetEntity(strIdKMatrixSignal);
                    }

                }

                if (missingElement)
                {
                    if (!silentMode)
                    {
                        // An ID that exists as an element but not as a signal gets the more
                        // specific message. A name mismatch on an existing signal gets the generic
                        // one.
                        if ((kMatrixData.Entities.Element.ContainsEntity(strIdKMatrixSignal)) &&
                            (!kMatrixData.Entities.Signal.ContainsEntity(strIdKMatrixSignal)))
                        {
                            //Old project migration signal instance was exist as signal, but now it is signal instance
                            m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_SIGNALREFERENCENOTFOUND_ELEMENT_SIGNALINSTANCE, MessagePriority.Error, this, ECUSignal.ShortName);
                        }
                        else
                        {
                            m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_SIGNALREFERENCENOTFOUND, MessagePriority.Error, this, ECUSignal.ShortName);
                        }
                    }
                    // The exception carries the unresolved signal ID.
                    throw new ElementDoesNotExistException(strIdKMatrixSignal);
                }
            }
            //BTS8367 end 

            //Iterate over the KMatrix Port Lists and check for relation errors
            foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILInPort))
            {
                // In-port IDs are looked up in AbstractPort, while out-port IDs are looked up in
                // OutPort. An out-port ID that resolves to a non-out port therefore fails even
                // though it would pass here.
                string strIdKMatrixPort = HILPort.GetParameter("ECUPortId").Value.ToString();
                if (!kMatrixData.Entities.AbstractPort.ContainsEntity(strIdKMatrixPort))
                {
                    //DID NOT FIND THE DESIRED PORT
                    if (kMatrixData.Entities.Element.ContainsEntity(strIdKMatrixPort))
                    {
                        // Port and ECU messages are sent whatever silentMode is. An ID that exists
                        // as some other element gets the ID-match message with no argument;
                        // otherwise the message carries the ID.
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_PORT_ELEMENT_IDMATCH, MessagePriority.Error, this, null);
                    }
                    else
                    {
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_PORTREFERENCENOTFOUND, MessagePriority.Error, this, strIdKMatrixPort);
                    }
                    throw new ElementDoesNotExistException(strIdKMatrixPort);
                }
                // The port reference is written before the ECU is checked. If the ECU lookup then
                // throws, this port keeps its new ECUPortRef while ECURef stays unset.
                HILPort.GetParameter("ECUPortRef").Value = kMatrixData.Entities.AbstractPort.GetEntity(strIdKMatrixPort);
                
                // ECUId is resolved separately from the port, with no check that the port belongs
                // to that ECU.
                string strIdECU = HILPort.GetParameter("ECUId").Value.ToString();
                if (!kMatrixData.Entities.ECU.ContainsEntity(strIdECU))
                {
                    //DID NOT FIND THE DESIRED ECU/NODE
                    if (kMatrixData.Entities.Element.ContainsEntity(strIdECU))
                    {
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_ECU_ELEMENT_IDMATCH, MessagePriority.Error, this, null);
                    }
                    else
                    {
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_ECUREFERENCENOTFOUND, MessagePriority.Error, this, strIdECU);
                    }
                    throw new ElementDoesNotExistException(strIdECU);
                }
                // Each in-port is complete once both ECUPortRef and ECURef are set.
                HILPort.GetParameter("ECURef").Value = kMatrixData.Entities.ECU.GetEntity(strIdECU);
            }

            foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
            {
                string strIdKMatrixPort = HILPort.GetParameter("ECUPortId").Value.ToString();
                // OutPort is a narrower set than AbstractPort, so the stored ID must name an
                // out-port entity.
                if (!kMatrixData.Entities.OutPort.ContainsEntity(strIdKMatrixPort))
                {
                    //DID NOT FIND THE DESIRED PORT
                    if (kMatrixData.Entities.Element.ContainsEntity(strIdKMatrixPort))
                    {
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_PORT_ELEMENT_IDMATCH, MessagePriority.Error, this, null);
                    }
                    else
                    {
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_PORTREFERENCENOTFOUND, MessagePriority.Error, this, strIdKMatrixPort);
                    }
                    throw new ElementDoesNotExistException(strIdKMatrixPort);
                }
                // As with in-ports, this reference is already in place when a failing ECU lookup
                // throws.
                HILPort.GetParameter("ECUPortRef").Value = kMatrixData.Entities.OutPort.GetEntity(strIdKMatrixPort);
                
                string strIdECU = HILPort.GetParameter("ECUId").Value.ToString();
                if (!kMatrixData.Entities.ECU.ContainsEntity(strIdECU))
                {
                    //DID NOT FIND THE DESIRED ECU/NODE
                    if (kMatrixData.Entities.Element.ContainsEntity(strIdECU))
                    {
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_ECU_ELEMENT_IDMATCH, MessagePriority.Error, this, null);
                    }
                    else
                    {
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_ECUREFERENCENOTFOUND, MessagePriority.Error, this, strIdECU);
                    }
                    throw new ElementDoesNotExistException(strIdECU);
                }
                // ECURef is set the same way for out-ports as for in-ports.
                HILPort.GetParameter("ECURef").Value = kMatrixData.Entities.ECU.GetEntity(strIdECU);
            }

            // This call runs after all ports are resolved and before the LPDU loop, so the LPDU
            // loop below sees any LPDU changes it makes.
            UpdateHILLPDUsAfterOldProjectLoad();

            //Iterate over the LPDU list and check for relation errors

            foreach (IElement ECULPDU in m_torneTecNodeData.GetElements(EElementType.HILLPDU))
            {
                // ECULPDUId on each HILLPDU holds the ID of its LPDU entity.
                string strIdKMatrix = ECULPDU.GetParameter("ECULPDUId").Value.ToString();
                if (!kMatrixData.Entities.LPDU.ContainsEntity(strIdKMatrix))
                {
                    //DID NOT FIND THE DESIRED LPDU
                    missingElement = true;
                }
                else
                {
                    IObjectBase kMatrixLPDU = kMatrixData.Entities.LPDU.GetEntity(strIdKMatrix);
                    string name = kmatrixFrameData.ShortName.GetValue(kMatrixLPDU);
                    // The same rule as for frames and signals: a short name mismatch fails unless
                    // ignoreShortNameDifferences is set.
                    if (!(ECULPDU.ShortName.Equals(name)) && !ignoreShortNameDifferences)
                    {
                        missingElement = true;
                    }
                    else
                    {
                        // kMatrixLPDU is reused here instead of being fetched again.
                        ECULPDU.GetParameter("ECULPDURef").Value = kMatrixLPDU;
                    }
                }
                if (missingElement)
                {
                    // Both unresolved and renamed LPDUs are reported with the frame-not-found
                    // message ID.
                    if (!silentMode)
                        m_SendMessage(MessageIDList.FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND, MessagePriority.Error, this, ECULPDU.ShortName);
                    // The first LPDU that fails ends the restore, after every other element type
                    // has already been linked.
                    throw new ElementDoesNotExistException(strIdKMatrix);
                }
            }

        }
        #endregion

    }
}
