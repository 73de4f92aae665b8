/*
 * Migrates FlexRay projects loaded from an older format into the current element model. The LPDU
 * methods read each HIL PDU's ECUFrameRef, look up its LPDU children in the matrix data
 * (kMatrixData), and create or reuse HILLPDU elements in the element graph (m_torneTecNodeData)
 * under the same ids. They set each LPDU's key frame type and link it as a parent of the PDU and
 * as a child of the PDU's in-port, out-port and LogCom parents. The port and payload-length
 * methods then set values and editability of port flags and of the RX and TX payload-length
 * parameters. The payload-length step indexes each PDU's first HILLPDU parent, so it relies on the
 * LPDU links made by the earlier methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneTec.Hbc.Data;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    using IElement = FlexRayMM.FlexRayDataModel.Interfaces.IElement;
    using IElementSuperUser = FlexRayMM.FlexRayDataModel.Interfaces.IElementSuperUser;
    using EEcuDisableMode = FlexRayMM.FlexRayDataModel.Interfaces.EECUDisableMode;
    using EElementType = FlexRayMM.FlexRayDataModel.Interfaces.EElementType;

    /// <summary>
    /// This class contains submethods for FlexRay AddInUtility and FlexRayMigrator classes
    /// </summary>
    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Before PDUMigration no HILPDUs exists and the FlexRayKeyFrameType is set in ElementProperties.
        /// After PDUMigration all HILPDUs exists and the FlexRayKeyFrameType is set in HilPDU.
        /// With this for old project the FlexRayKeyFrameType is configured
        /// </summary>
        internal void UpdateHILLPDUsAfterOldProjectLoad()
        {
            // Accessors used below: the frame-to-LPDU relation, the root and element-id data, and
            // LPDU short names.
            IKMatrixFrameRelations kMatrixFrameRelations = this.kMatrixData.Entities.Frame.Relations;
            // The first top node serves as the ECU network; First throws if the root has no top
            // nodes.
            IObjectBase ecuNetwork = this.kMatrixData.Entities.Root.TopNodes.First();
            FlexRayMM.FlexRayDataModel.Interfaces.IElementSuperUser rootElement = this.m_torneTecNodeData.GetRootElement();
            IKMatrixRootData kMatrixRootData = this.kMatrixData.Entities.Root.Data;
            IDataAccessor<string> id = this.kMatrixData.Entities.Element.Data.Id;
            IKMatrixLPDUData kMatrixLpduData = this.kMatrixData.Entities.LPDU.Data;
            // The migration applies only when the network file format string equals "FIBEX+"
            // exactly.
            bool bFlexray = kMatrixRootData.ECUNetworkFileFormat.GetValue(ecuNetwork).Equals("FIBEX+");
            // A null value for this root parameter marks the project as one that still needs this
            // migration.
            bool bFCMConfigParameterFound = rootElement.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value != null;
            
            // If either condition fails, the method changes nothing.
            if (bFlexray && !bFCMConfigParameterFound)
            {
                // Every existing HILLPDU is removed, so all LPDUs below are rebuilt from the
                // matrix data. The ids are collected in a first pass and deleted in a second pass.
                System.Collections.Generic.IList<string> hilLPDUIdList = new System.Collections.Generic.List<string>();
                foreach (IElement lpdu in this.m_torneTecNodeData.GetElements(EElementType.HILLPDU))
                    hilLPDUIdList.Add(lpdu.Id);
                foreach (string lpduId in hilLPDUIdList)
                    m_torneTecNodeData.DeleteElement(lpduId);

                // Each HIL PDU points through ECUFrameRef to its matrix frame, whose LPDU children
                // become this PDU's HILLPDUs.
                foreach (IElement frame in this.m_torneTecNodeData.GetElements(EElementType.HILPDU))
                {
                    IObjectBase ecuFrame = (IObjectBase)frame.GetParameter("ECUFrameRef").Value;
                    System.Collections.Generic.IList<IElement> hiLPDUList = new System.Collections.Generic.List<IElement>();
                    foreach (IObjectBase ecuLPDU in kMatrixFrameRelations.IsChildOfKMatrixLPDU.Children(ecuFrame))
                    {
                        // After the deletion above, an id is found only if an earlier frame in
                        // this loop already created it. For example, LPDU L1 under frames F1 and
                        // F2 is created for F1 and reused for F2, so it becomes a parent of both
                        // PDUs.
                        if (!m_torneTecNodeData.ContainsElement(id.GetValue(ecuLPDU)))
                        {
                            // The new element takes the matrix LPDU's id as its own id, so later
                            // lookups by matrix id find it.
                            IElement newLPDU = m_torneTecNodeData.CreateElement(id.GetValue(ecuLPDU), EElementType.HILLPDU);
                            newLPDU.GetParameter("ShortName").Value = kMatrixLpduData.ShortName.GetValue(ecuLPDU);
                            newLPDU.GetParameter("ECULPDUId").Value = id.GetValue(ecuLPDU);
                            newLPDU.GetParameter("ECULPDURef").Value = ecuLPDU;
                            // The element is fetched again by id from the graph, and that instance
                            // is added to the list.
                            hiLPDUList.Add(m_torneTecNodeData.GetElement(newLPDU.Id));
                        }
                        else
                            hiLPDUList.Add(m_torneTecNodeData.GetElement(id.GetValue(ecuLPDU)));
                    }
                    // Each LPDU becomes a parent of the PDU, copies the PDU's key frame type and
                    // its editability, and gains every port and LogCom parent of the PDU that it
                    // lacks.
                    foreach (IElement lpdu in hiLPDUList)
                    {
                        m_torneTecNodeData.ConnectElements(lpdu.Id, frame.Id);
                        // For an LPDU shared by several PDUs, the value from the last PDU
                        // processed remains.
                        lpdu.GetParameter("FlexRayKeyFrameType").Value = frame.GetParameter("FlexRayKeyFrameType").Value;
                        lpdu.GetParameter("FlexRayKeyFrameType").Configurable = frame.GetParameter("FlexRayKeyFrameType").Configurable;
                        foreach (IElement parent in frame.GetParents(EElementType.HILInPort))
                        {
                            // The Contains check keeps a shared LPDU from being connected twice to
                            // the same port.
                            if (!lpdu.GetParents(EElementType.HILInPort).Contains(parent))
                                m_torneTecNodeData.ConnectElements(parent.Id, lpdu.Id);
                        }
                        foreach (IElement parent in frame.GetParents(EElementType.HILOutPort))
                        {
                            if (!lpdu.GetParents(EElementType.HILOutPort).Contains(parent))
                                m_torneTecNodeData.ConnectElements(parent.Id, lpdu.Id);
                        }
                        // LogCom parents are handled like ports, so the LPDU ends up under the
                        // same communication elements as its PDU.
                        foreach (IElement parent in frame.GetParents(EElementType.EElementType_LogCom))
                        {
                            if (!lpdu.GetParents(EElementType.EElementType_LogCom).Contains(parent))
                                m_torneTecNodeData.ConnectElements(parent.Id, lpdu.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For old project that do no contain HILPDUs the missing HILPDUs are added in this method
        /// In this method also the FlexRayKeyFrameType is configured
        /// </summary>
        /// <param name="silentMode"></param>
        internal void CreateLPDUsAfterOldProjecLoad(bool silentMode)
        {
            // One list is reused for every frame and emptied at the end of each pass.
            System.Collections.Generic.IList<IElementSuperUser> hilLPDUList = new System.Collections.Generic.List<FlexRayMM.FlexRayDataModel.Interfaces.IElementSuperUser>();
            IKMatrixFrameRelations kMatrixFrameRelations = this.kMatrixData.Entities.Frame.Relations;
            IDataAccessor<string> id = this.kMatrixData.Entities.Element.Data.Id;
            IKMatrixFrameData kMatrixFrameData = this.kMatrixData.Entities.Frame.Data;
            IKMatrixLPDUData kMatrixLpduData = this.kMatrixData.Entities.LPDU.Data;
            
            // Existing HILLPDUs are not deleted here. Those found by id are reused, and only
            // missing elements and links are added.
            foreach (IElement frame in this.m_torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                IObjectBase ecuFrame = (IObjectBase)frame.GetParameter("ECUFrameRef").Value;
                foreach (IObjectBase ecuLPDU in kMatrixFrameRelations.IsChildOfKMatrixLPDU.Children(ecuFrame))
                {
                    // Defaults used when no PDU in the same slot is found below.
                    FlexRayMM.FlexRayDataModel.Interfaces.EFlexRayKeySlotType keySlotType = FlexRayMM.FlexRayDataModel.Interfaces.EFlexRayKeySlotType.NoKeySlot;
                    bool isKnownKeyFrameType = false;
                    // Indexing [0] requires at least one Frame element. Only the out ports under
                    // the first one are searched.
                    foreach (IElement outPort in this.m_torneTecNodeData.GetElements(EElementType.EElementType_Frame)[0].GetChildren(EElementType.HILOutPort))
                    {
                        foreach (IElement pdu in outPort.GetChildren(EElementType.HILPDU))
                        {
                            // Any PDU under the scanned out ports is a candidate. This can include
                            // the current PDU itself, whose own key frame type then applies.
                            IObjectBase otherEcuFrame = (IObjectBase)pdu.GetParameter("ECUFrameRef").Value;
                            // Slot ids are compared as strings. A PDU under another out port with
                            // the same slot supplies the key slot type, so LPDUs in the same slot
                            // get the same type.
                            if (kMatrixFrameData.SlotId.GetValue(ecuFrame).ToString().CompareTo(kMatrixFrameData.SlotId.GetValue(otherEcuFrame).ToString()) == 0)
                            {
                                isKnownKeyFrameType = true;
                                // The stored parameter value is cast directly to the key slot
                                // enum.
                                keySlotType = (FlexRayMM.FlexRayDataModel.Interfaces.EFlexRayKeySlotType)pdu.GetParameter("FlexRayKeyFrameType").Value;
                                // The break leaves only the inner loop. A match under a later out
                                // port overwrites one found under an earlier out port.
                                break;
                            }
                        }
                    }

                    // Only LPDUs missing from the graph are created and typed. An LPDU that
                    // already exists keeps its current key frame type.
                    if (!m_torneTecNodeData.ContainsElement(id.GetValue(ecuLPDU)))
                    {
                        // The element id is the matrix LPDU id, which the lookups at the end of
                        // this pass depend on.
                        FlexRayMM.FlexRayDataModel.Interfaces.IElementSuperUser lpdu = m_torneTecNodeData.CreateElement(id.GetValue(ecuLPDU), EElementType.HILLPDU);
                        lpdu.GetParameter("ShortName").Value = kMatrixLpduData.ShortName.GetValue(ecuLPDU);
                        lpdu.GetParameter("ECULPDUId").Value = id.GetValue(ecuLPDU);
                        lpdu.GetParameter("ECULPDURef").Value = ecuLPDU;
                        // A type taken from a PDU in the same slot wins. Only when no such PDU
                        // exists is the type derived from the ECU frame's sync and startup flags,
                        // once the LPDU sits under the PDU's out ports, whose ECU decides
                        // whether key slots are allowed.
                        if (isKnownKeyFrameType)
                            lpdu.GetParameter("FlexRayKeyFrameType").Value = keySlotType;
                        else
                        {
                            foreach (IElement parent in frame.GetParents(EElementType.HILOutPort))
                                m_torneTecNodeData.ConnectElements(parent.Id, lpdu.Id);
                            // This call also sets the parameter's Configurable flag. On the
                            // known-type branch above, the new LPDU's flag is left as created.
                            ConfigureFlexRayPDUType(ecuFrame, lpdu);
                        }
                        // Found or created, every LPDU of this frame is in the list before the
                        // linking steps below.
                        hilLPDUList.Add(m_torneTecNodeData.GetElement(lpdu.Id));
                    }
                    else
                        hilLPDUList.Add(m_torneTecNodeData.GetElement(id.GetValue(ecuLPDU)));
                }
                // Each LPDU becomes a parent of the PDU. The check skips LPDUs already linked in
                // an earlier run or through another frame.
                foreach (IElement lpdu in hilLPDUList)
                {
                    if (!lpdu.GetChildren(EElementType.HILPDU).Contains(frame))
                        m_torneTecNodeData.ConnectElements(lpdu.Id, frame.Id);
                }

                // Every in-port, out-port and LogCom parent of the PDU is connected to all of the
                // frame's LPDUs. Each LPDU was created or found above, so GetElement returns an
                // element here.
                foreach (IElement inPort in frame.GetParents(EElementType.HILInPort))
                {
                    // The matrix children are enumerated again for each port, so the number of
                    // lookups is the number of ports times the number of LPDUs.
                    foreach (IObjectBase ecuLPDU in kMatrixFrameRelations.IsChildOfKMatrixLPDU.Children(ecuFrame))
                    {
                        IElementSuperUser lpdu = m_torneTecNodeData.GetElement(id.GetValue(ecuLPDU));
                        if (!lpdu.GetParents(EElementType.HILInPort).Contains(inPort))
                            m_torneTecNodeData.ConnectElements(inPort.Id, lpdu.Id);
                    }
                }

                // Out ports already connected at the creation step are skipped by the Contains
                // check.
                foreach (IElement outPort in frame.GetParents(EElementType.HILOutPort))
                {
                    foreach (IObjectBase ecuLPDU in kMatrixFrameRelations.IsChildOfKMatrixLPDU.Children(ecuFrame))
                    {
                        IElementSuperUser lpdu = m_torneTecNodeData.GetElement(id.GetValue(ecuLPDU));
                        if (!lpdu.GetParents(EElementType.HILOutPort).Contains(outPort))
                            m_torneTecNodeData.ConnectElements(outPort.Id, lpdu.Id);
                    }
                }

                foreach (IElement logCom in frame.GetParents(EElementType.EElementType_LogCom))
                {
                    foreach (IObjectBase ecuLPDU in kMatrixFrameRelations.IsChildOfKMatrixLPDU.Children(ecuFrame))
                    {
                        if (!m_torneTecNodeData.GetElement(id.GetValue(ecuLPDU)).GetParents(EElementType.EElementType_LogCom).Contains(logCom))
                            m_torneTecNodeData.ConnectElements(logCom.Id, id.GetValue(ecuLPDU));
                    }
                }
                // Without this, LPDUs of earlier frames would stay in the list and be linked to
                // later PDUs.
                hilLPDUList.Clear();
            }
        }

        /// <summary>
        /// This method configures the FlexRayKeyFrameType. It is used when hilpdus have to be created for old projects
        /// Hilpdus can only have FlexRayKeyFrameType sync type if ecu disable mode on port is not set to entity
        /// </summary>
        /// <param name="ECUFrame"></param>
        /// <param name="HILPDU"></param>
        public void ConfigureFlexRayPDUType(IObjectBase ECUFrame, FlexRayMM.FlexRayDataModel.Interfaces.IElementSuperUser HILPDU)
        {
            // The key slot type is taken in order of precedence. Sync plus startup gives
            // StartupAndSyncFrame, sync alone gives SyncFrame, and anything else, including
            // startup alone or key slots not allowed, gives NoKeySlot.
            IKMatrixFrameData kMatrixFrameData = this.kMatrixData.Entities.Frame.Data;
            // The LPDU's out-port parents must already be linked, since this check walks from the
            // out port to its ECU.
            bool isKeySlotUsagePossible = IsKeySlotUsagePossible(HILPDU);

            if (kMatrixFrameData.IsSyncFrame.GetValue(ECUFrame) == true && kMatrixFrameData.IsStartUpFrame.GetValue(ECUFrame) == true && isKeySlotUsagePossible)
                HILPDU.GetParameter("FlexRayKeyFrameType").Value = FlexRayMM.FlexRayDataModel.Interfaces.EFlexRayKeySlotType.StartupAndSyncFrame;
            else if (kMatrixFrameData.IsSyncFrame.GetValue(ECUFrame) == true && isKeySlotUsagePossible)
                HILPDU.GetParameter("FlexRayKeyFrameType").Value = FlexRayMM.FlexRayDataModel.Interfaces.EFlexRayKeySlotType.SyncFrame;
            else
                HILPDU.GetParameter("FlexRayKeyFrameType").Value = FlexRayMM.FlexRayDataModel.Interfaces.EFlexRayKeySlotType.NoKeySlot;

            // The static slot count comes from the first HILCluster under the root and is
            // converted with formatProvider. Indexing [0] requires at least one cluster.
            uint uiStatSlotNmbr = System.Convert.ToUInt32(this.m_torneTecNodeData.GetRootElement().GetChildren(EElementType.HILCluster)[0].GetParameter("gNumberOfStaticSlots").Value, formatProvider);
            int iECUFrameID = kMatrixFrameData.SlotId.GetValue(ECUFrame).Value;
            
            // The type stays editable only for frames in the static segment that have a non-null
            // content type. With 60 static slots, slot 60 is editable and slot 61 is locked.
            if (iECUFrameID <= uiStatSlotNmbr && kMatrixFrameData.FrameContentType.GetValue(ECUFrame) != FlexRayMM.FlexRayDataModel.Interfaces.EFrameContentType.EFrameContentType_Null)
                HILPDU.GetParameter("FlexRayKeyFrameType").Configurable = true;
            else
                HILPDU.GetParameter("FlexRayKeyFrameType").Configurable = false;
        }

        /// <summary>
        /// Returns true when the LPDU has no out port, the port has no ECU, or the ECU lists the
        /// port in a BusPort. Otherwise the ECU disable mode decides.
        /// </summary>
        private bool IsKeySlotUsagePossible(FlexRayMM.FlexRayDataModel.Interfaces.IElementSuperUser HILLPDU)
        {
            // The first out-port parent is taken. Without one, or without an ECU above it, key
            // slots are allowed.
            IElement port = HILLPDU.GetParents(EElementType.HILOutPort).FirstOrDefault();
            if (port == null) return true;

            IElement ecu = port.GetParents(EElementType.ECU).FirstOrDefault();
            if (ecu == null) return true;

            // These BusPort children are the ECU's port entries matched against the out-port id
            // below.
            System.Collections.Generic.IList<IElement> hilPortList = ecu.GetChildren(EElementType.EElementType_BusPort);
            // If one of the ECU's BusPort children names this out port in HilPortID, key slots
            // are allowed whatever the ECU disable mode is.
            if (hilPortList.Any(el => el.GetParameter("HilPortID").Value.Equals(port.Id)))
                return true;
            // Only the CommunicationControllerOff disable mode allows key slots. Every other mode
            // returns false.
            return ((EEcuDisableMode)ecu.GetParameter("ECUDisableMode").Value).Equals(EEcuDisableMode.CommunicationControllerOff);
        }

        /// <summary>
        /// In this method the SL generation property for ports is configured. It depends on the ecu type
        /// </summary>
        /// <param name="silentMode"></param>
        internal void UpdatePortParametersAfterOldProjecLoad(bool silentMode)
        {
            // Every in-port and out-port gets an editable SLBlockGeneration flag. Only Configurable
            // changes, and the value is kept.
            foreach (IElement rxAccessPort in this.m_torneTecNodeData.GetElements(EElementType.HILInPort))
            {
                rxAccessPort.GetParameter("SLBlockGeneration").Configurable = true;
            }
            foreach (IElement txAccessPort in this.m_torneTecNodeData.GetElements(EElementType.HILOutPort))
            {
                txAccessPort.GetParameter("SLBlockGeneration").Configurable = true;
            }
        }

        /// <summary>
        /// With this method it is checked if IsPayloadLengthManipulableProperty have to be set to true.
        /// It depends on the RX or TX only one port is connected to one PDU
        /// </summary>
        /// <param name="silentMode"></param>
        internal void UpdateFramePayloadLengthManipulationProperty(bool silentMode)
        {
            // Set the IsRXpayloadlengthManipulable 
            // !!! [Starting from : 3.0 SP2] Set only if ports are not grouped to more than one pdu or for only one group of ports(TX/ RX) to one pdu !!!

            IElement inPort = null, outPort = null;
            // Only the first in-port parent and the first out-port parent of each PDU are passed on.
            // The RX setting and the TX setting are each applied once per PDU.
            foreach (IElement pdu in this.m_torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                // Both are reset for each PDU, so a port found for one PDU is never applied to the
                // next.
                inPort = null;
                outPort = null;
                if (pdu.GetParents(EElementType.HILInPort).Count > 0)
                    inPort = pdu.GetParents(EElementType.HILInPort)[0];
                if (pdu.GetParents(EElementType.HILOutPort).Count > 0)
                    outPort = pdu.GetParents(EElementType.HILOutPort)[0];

                // Each call is made with silentMode true.
                if (inPort != null)
                    SetPayloadLengthManipulationProperty(pdu.Id, inPort.Id, true);
                if (outPort != null)
                    SetPayloadLengthManipulationProperty(pdu.Id, outPort.Id, true);
            }
        }

        /// <summary>
        /// The frame must be an existing PDU, and the port must be an existing in-port or out-port.
        /// Otherwise an exception is thrown and nothing is changed.
        /// </summary>
        internal void SetPayloadLengthManipulationProperty(string frameId, string portId, bool silentMode)
        {
            if (!this.m_torneTecNodeData.ContainsElement(frameId))
            {
                throw new FlexRayMM.FlexRayDataModel.Interfaces.ElementDoesNotExistException(frameId);
            }
            else
            {
                IElement pduElm = (IElement)this.m_torneTecNodeData.GetElement(frameId);
                if (pduElm.Type != EElementType.HILPDU)
                {
                    throw new FlexRayMM.FlexRayDataModel.Interfaces.IncorrectElementTypeException(frameId, EElementType.HILPDU);
                }
                else if (!this.m_torneTecNodeData.ContainsElement(portId))
                {
                    throw new FlexRayMM.FlexRayDataModel.Interfaces.ElementDoesNotExistException(portId);
                }
                else
                {
                    IElement portElm = (IElement)this.m_torneTecNodeData.GetElement(portId);
                    if (portElm.Type != EElementType.HILInPort && portElm.Type != EElementType.HILOutPort)
                    {
                        throw new FlexRayMM.FlexRayDataModel.Interfaces.IncorrectElementTypeException(portId, EElementType.HILInPort);
                    }
                    else
                    {
                        // The matrix frame behind the PDU supplies its slot id, its LPDU count and
                        // its XCP use.
                        IObjectBase dataObject = (IObjectBase)pduElm.GetParameter("ECUFrameRef").Value;
                        IKMatrixFrameData kMatrixFrameData = this.kMatrixData.Entities.Frame.Data;
                        IKMatrixFrameRelations kMatrixFrameRelations = this.kMatrixData.Entities.Frame.Relations;
                        // This is the same static slot count as in ConfigureFlexRayPDUType and is
                        // read from the first HILCluster.
                        uint staticSlotsNo = System.Convert.ToUInt32(this.m_torneTecNodeData.GetRootElement().GetChildren(EElementType.HILCluster)[0].GetParameter("gNumberOfStaticSlots").Value, formatProvider);
                        // Slot ids above the static slot count are in the dynamic segment, which
                        // the check further down requires.
                        uint pduSlotId = System.Convert.ToUInt32(kMatrixFrameData.SlotId.GetValue(dataObject));
                        bool isPayloadLengthManipulable = true;
                        string frameContentTypeName, isPayloadLengthManipulableName;
                        bool enableRadioButton, isIsRXPayloadLengthManipulableProperty;

                        // An in-port selects the RX parameter names and an out-port selects the TX
                        // names. The XCP and PDU-mode combination decides the default value and
                        // whether it stays editable.
                        if (portElm.Type == EElementType.HILInPort)
                        {
                            // RX defaults: for an XCP frame in PDU mode, or for a non-XCP frame,
                            // the value is false and editable. For an XCP frame outside PDU mode,
                            // the value is true and locked.
                            frameContentTypeName = "RXRawDataSLGeneration";
                            isPayloadLengthManipulableName = "IsRXPayloadLengthManipulable";
                            if (this.IsFrameUsedForXCP(dataObject))
                            {
                                if (m_PDUMode)
                                {
                                    enableRadioButton = true;
                                    isIsRXPayloadLengthManipulableProperty = false;
                                }
                                else
                                {
                                    enableRadioButton = false;
                                    isIsRXPayloadLengthManipulableProperty = true;
                                }
                            }
                            else
                            {
                                enableRadioButton = true;
                                isIsRXPayloadLengthManipulableProperty = false;
                            }
                        }
                        else
                        {
                            frameContentTypeName = "TXRawDataSLGeneration";
                            isPayloadLengthManipulableName = "IsTXPayloadLengthManipulable";
                            // TX defaults: an XCP frame in PDU mode gets false and editable. Every
                            // other case gets true and locked.
                            if (this.IsFrameUsedForXCP(dataObject) && m_PDUMode)
                            {
                                enableRadioButton = true;
                                isIsRXPayloadLengthManipulableProperty = false;
                            }
                            else
                            {
                                enableRadioButton = false;
                                isIsRXPayloadLengthManipulableProperty = true;
                            }
                        }
                        // Raw-data generation for the port's direction is one of the two ways to
                        // reach the manipulable branch. XCP use is the other.
                        bool physicalFrameContentTypeRaw = (bool)pduElm.GetParameter(frameContentTypeName).Value;

                        // Manipulation is possible only in a one-to-one case, where the frame has
                        // one LPDU and that LPDU belongs to no other frame.
                        if (kMatrixFrameRelations.IsChildOfKMatrixLPDU.Children(dataObject).Count() > 1)
                        {
                            isPayloadLengthManipulable = false;
                        }
                        else // LPDU elements should always have the same value for IsTXPayloadLengthManipulable simultaneously
                        {
                            // First throws if the frame has no LPDU children, so each PDU's matrix
                            // frame must have at least one.
                            IObjectBase pdukMatrix = kMatrixFrameRelations.IsChildOfKMatrixLPDU.Children(dataObject).First();
                            IKMatrixLPDURelations kMatrixLpduRelations = this.kMatrixData.Entities.LPDU.Relations;
                            if (kMatrixLpduRelations.IsParentOfKMatrixFrame.Children(pdukMatrix).Count() > 1)
                            {
                                isPayloadLengthManipulable = false;
                            }
                        }

                        // Only dynamic-segment frames can become manipulable. Static-slot frames
                        // always fall through to the reset below.
                        if (pduSlotId > staticSlotsNo)
                        {
                            if (isPayloadLengthManipulable)
                            {
                                // Here the frame is in the dynamic segment and one-to-one. It also
                                // needs raw data generation or XCP use, or the reset applies.
                                if ((physicalFrameContentTypeRaw || IsFrameUsedForXCP(dataObject))) //Test for IsFrameUsedForXCP
                                {
                                    // Defaults are written only while the parameter is locked, so
                                    // a value that is already editable, and may have been set by
                                    // the user, is kept.
                                    if (!pduElm.GetParameter(isPayloadLengthManipulableName).Configurable)
                                    {
                                        pduElm.GetParameter(isPayloadLengthManipulableName).Value =
                                            (bool)isIsRXPayloadLengthManipulableProperty;
                                        pduElm.GetParameter(isPayloadLengthManipulableName).Configurable = enableRadioButton;

                                        // The same value and editability are mirrored onto the
                                        // PDU's first LPDU parent. Indexing [0] requires that the
                                        // PDU has one.
                                        pduElm.GetParents(EElementType.HILLPDU)[0].GetParameter(isPayloadLengthManipulableName).Value =
                                            (bool)isIsRXPayloadLengthManipulableProperty;
                                        pduElm.GetParents(EElementType.HILLPDU)[0].GetParameter(isPayloadLengthManipulableName).Configurable =
                                            enableRadioButton;
                                        if (portElm.Type == EElementType.HILOutPort)
                                        {
                                            // Every out port of the PDU gets TXPayloadLengthPort
                                            // false. It stays editable only for frames not used
                                            // for XCP.
                                            foreach (IElement bussPort in pduElm.GetParents(EElementType.HILOutPort))
                                            {
                                                if (IsFrameUsedForXCP(dataObject) == false)
                                                {
                                                    bussPort.GetParameter("TXPayloadLengthPort").Value = false;
                                                    bussPort.GetParameter("TXPayloadLengthPort").Configurable = true;
                                                }
                                                else
                                                {
                                                    bussPort.GetParameter("TXPayloadLengthPort").Value = false;
                                                    bussPort.GetParameter("TXPayloadLengthPort").Configurable = false;
                                                }
                                            }
                                        }
                                    }                                    
                                    // The RX port flags follow the PDU's current value, whether
                                    // written just above or kept from before.
                                    if (portElm.Type == EElementType.HILInPort)
                                    {
                                        foreach (IElement rxAccessPort in pduElm.GetParents(EElementType.HILInPort))
                                        {
                                            // For example, a non-XCP frame whose RX parameter is
                                            // true gets RXPayloadLengthPort true and editable. XCP
                                            // frames or a false value get it false and locked.
                                            if ((bool)pduElm.GetParameter(isPayloadLengthManipulableName).Value == true && IsFrameUsedForXCP(dataObject) == false)
                                            {
                                                rxAccessPort.GetParameter("RXPayloadLengthPort").Value = true;
                                                rxAccessPort.GetParameter("RXPayloadLengthPort").Configurable = true;
                                            }
                                            else
                                            {
                                                rxAccessPort.GetParameter("RXPayloadLengthPort").Value = false;
                                                rxAccessPort.GetParameter("RXPayloadLengthPort").Configurable = false;
                                            }
                                        }
                                    }                                 
                                    // Returning here skips the reset below, which is reached only
                                    // when a condition above failed.
                                    return;
                                }
                            }
                        }
                        // Reset case: the PDU, its first LPDU parent and every port in this
                        // direction become false and locked.
                        pduElm.GetParameter(isPayloadLengthManipulableName).Value = false;
                        pduElm.GetParameter(isPayloadLengthManipulableName).Configurable = false;

                        pduElm.GetParents(EElementType.HILLPDU)[0].GetParameter(isPayloadLengthManipulableName).Value = false;
                        pduElm.GetParents(EElementType.HILLPDU)[0].GetParameter(isPayloadLengthManipulableName).Configurable = false;

                        if (portElm.Type == EElementType.HILInPort)
                        {
                            foreach (IElement rxAccessPort in pduElm.GetParents(EElementType.HILInPort))
                            {
                                rxAccessPort.GetParameter("RXPayloadLengthPort").Value = false;
                                rxAccessPort.GetParameter("RXPayloadLengthPort").Configurable = false;
                            }
                        }

                        if (portElm.Type == EElementType.HILOutPort)
                        {
                            foreach (IElement bussPort in pduElm.GetParents(EElementType.HILOutPort))
                            {
                                bussPort.GetParameter("TXPayloadLengthPort").Value = false;
                                bussPort.GetParameter("TXPayloadLengthPort").Configurable = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A frame counts as used for XCP only when its content type is XCP and an XCP master is
        /// set. Both checks must return true.
        /// </summary>
        internal bool IsFrameUsedForXCP(IObjectBase ECUFrame)
        {
            return IsFrameContentTypeXCP(ECUFrame) && IsXCPMasterSet();
        }
    }
}
