/*
 * Keeps the communication-controller membership numbers of HIL ports in step with per-ECU
 * settings, loads membership and CRC settings from an old project's dictionaries, and sets the
 * transmission mode of static TX buffers. Each ECU has a HILMembership element under the first
 * ProjectSettings element. That element holds TX, RX and monitoring numbers and can own
 * HILPortMembership children, which pin one port to its own number. SetHilPortsMembership walks
 * every HIL port connected to an ECU, picks its number from these sources and writes it to the
 * port's CCMembership parameter. The add and remove paths for separate port memberships, and
 * SynchronizeMemberships when something changed, then recalculate WCET for every TASKNORMAL task.
 */
namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    using TorneTec.Hbc.Data;
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Reads the ECU's three numbers and EcuID and applies them to all ports of that ECU. WCET
        /// is recalculated only if at least one port's CCMembership value actually differed.
        /// </summary>
        public void SynchronizeMemberships(IElement hilEcuMembership)
        {
            var txCCMembership = GetParameter<int>(hilEcuMembership, "TxCCMembership");
            var rxCCMembership = GetParameter<int>(hilEcuMembership, "RxCCMembership");
            var monitoringCCMembership = GetParameter<int>(hilEcuMembership, "MonitoringCCMembership");
            var ecuID = GetParameter<string>(hilEcuMembership, "EcuID");
            var changed = SetHilPortsMembership(txCCMembership, rxCCMembership, monitoringCCMembership, ecuID);
            if (changed) RecalculateWCETForAllTasks();
        }

        /// <summary>
        /// Returns true when at least one connected port's CCMembership was rewritten. For each
        /// port the number comes from the first source that applies: an existing separate entry for
        /// this port, then a stored entry with the same slot id (in ports only), then the direction
        /// default.
        /// </summary>
        private bool SetHilPortsMembership(int txCCMembership, int rxCCMembership, int monitoringCCMembership, string ecuID)
        {
            IElement hilMembership;
            // Maps slot id to membership from the ECU's stored port entries. On duplicate slot ids
            // the indexer keeps the later entry: (5, 2) then (5, 3) leaves 5 -> 3.
            var slotIdToMembership = new Dictionary<int, int>();
            IList<IElement> hilPortMemberships = GetHilPortMemberships(ecuID, out hilMembership);
            foreach (IElement hilPortMembership in hilPortMemberships)
            {
                var membership = GetParameter<int>(hilPortMembership, "Membership");
                var slotID = GetParameter<int>(hilPortMembership, "SlotID");
                slotIdToMembership[slotID] = membership;
            }
            var changed = false;
            // Collects the port membership elements still in use; every other HILPortMembership
            // under the ECU is disconnected after the loop.
            var allConnectedHilPorts = new List<IElement>();
            foreach (var hilPort in GetAllHilInAndOutPorts())
            {
                // A port whose ECUId differs is left untouched: its value is not written and it is
                // not re-parented.
                if (!IsHilPortConnectedWithEcu(hilPort, ecuID)) continue;
                int ccMembership;
                //Check predefined
                var separateHilPortMembership = GetHilPortMembershipFromSeparationList(hilPort, ecuID);
                // A separate entry already assigned to this port wins over both slot matching and
                // the direction default.
                if (separateHilPortMembership != null)
                {
                    allConnectedHilPorts.Add(separateHilPortMembership);
                    ccMembership = GetParameter<int>(separateHilPortMembership, "Membership"); //da wurde schon eine Zugewiesen
                }
                else
                {
                    
                    // Assumes every connected HIL port has at least one HILPDU
                    // child. Indexing [0] throws when there is none.
                    var eCUFrameRef = hilPort.GetChildren(EElementType.HILPDU)[0];
                    // The first HILPDU child's ECUFrameRef gives the frame, and the slot id is
                    // read from the K-matrix frame data. This is the same lookup that GetSlotId
                    // uses when storing entries.
                    var frame = eCUFrameRef.GetParameter("ECUFrameRef").Value as IObjectBase;
                    var slotId = Convert.ToInt32(kMatrixData.Entities.Frame.Data.SlotId.GetValue(frame));
                    //calculate membership
                    if (slotIdToMembership.TryGetValue(slotId, out ccMembership) && hilPort.Type == EElementType.HILInPort)
                    {
                        // Only an in port whose slot id has a stored entry gets a new entry with a
                        // fresh GUID under the ECU membership. With map {5: 3}, an in port on slot
                        // 5 gets an entry with membership 3. An out port on slot 5 falls through
                        // to the RX or monitoring number.
                        separateHilPortMembership = CreateHILPortMembership(m_torneTecNodeData, Guid.NewGuid().ToString(), hilMembership, hilPort, ccMembership, m_SendMessage);
                        allConnectedHilPorts.Add(separateHilPortMembership);
                    }
                    else
                    {
                        ccMembership = GetHilPortRelevantMembership(hilPort, txCCMembership, rxCCMembership, monitoringCCMembership);
                    }
                }
                var currentMembership = hilPort.GetParameter("CCMembership");
                // The stored value is unboxed as int, and it is written only when it differs, so
                // changed reports real changes only.
                if (ccMembership != (int)currentMembership.Value)
                {
                    currentMembership.Value = ccMembership;
                    changed = true;
                }
                //sicherstellen das alle mit dem aktuellen HILECUMembership verbunden sind
                if (!hilPort.GetParents(EElementType.HILMembership).Contains(hilMembership))
                {
                    // The current parents are copied into a separate list first, so the disconnect
                    // loop does not iterate the collection that disconnecting may alter.
                    var oldHilMemberships = new List<IElement>();
                    foreach (var element in hilPort.GetParents(EElementType.HILMembership))
                    {
                        oldHilMemberships.Add(element);
                    }
                    foreach (var oldHilMembership in oldHilMemberships)
                    {
                        m_torneTecNodeData.DisconnectElements(oldHilMembership.Id, hilPort.Id);
                    }
                    // After this the port has exactly the current ECU membership as its
                    // HILMembership parent.
                    m_torneTecNodeData.ConnectElements(hilMembership.Id, hilPort.Id);
                }
            }
            // Same EcuID lookup as in GetHilPortMemberships, so this yields the element used
            // above. Unused entries are disconnected from it, not deleted.
            var ecuMembership = GetMembership(ecuID);
            var notUsedHILPortMembership = ecuMembership.GetChildren(EElementType.HILPortMembership).Except(allConnectedHilPorts).ToList();
            foreach (var membership in notUsedHILPortMembership)
            {
                m_torneTecNodeData.DisconnectElements(ecuMembership.Id, membership.Id);
            }
            return changed;
        }
        /// <summary>
        /// The public single-argument form passes false to the two-argument overload.
        /// </summary>
        public void RecalculateWCET(string taskId)
        {
            RecalculateWCET(taskId, false);
        }

        /// <summary>
        /// Runs for every TASKNORMAL element, whichever ports changed.
        /// </summary>
        private void RecalculateWCETForAllTasks()
        {
            foreach (var task in m_torneTecNodeData.GetElements(EElementType.TASKNORMAL))
            {
                RecalculateWCET(task.Id);
            }
        }

        /// <summary>
        /// The first ProjectSettings element is used as the test cell. Its HILMembership children
        /// are matched by the string form of EcuID, and SingleOrDefault throws if two share an
        /// EcuID. The out parameter returns the matched ECU membership, and the result is its
        /// HILPortMembership children.
        /// </summary>
        private IList<IElement> GetHilPortMemberships(string ecuID , out IElement hilEcuMembership)
        {
            IElement hilTestCell = GetdSPACENodeData().GetElements(EElementType.ProjectSettings)[0];
            IList<IElement> hilMemberships = hilTestCell.GetChildren(EElementType.HILMembership);
            hilEcuMembership = hilMemberships.SingleOrDefault(x => x.GetParameter("EcuID").Value.ToString() == ecuID);
            return hilEcuMembership.GetChildren(EElementType.HILPortMembership);
        }
        /// <summary>
        /// string.Equals(object) is true only if the ECUId value is a string equal to ecuID.
        /// </summary>
        private bool IsHilPortConnectedWithEcu(IElement hilPort, string ecuID)
        {
            return ecuID.Equals(hilPort.GetParameter("ECUId").Value);
        }

        private IElement GetHilPortMembershipFromSeparationList(IElement hilPort, string ecuID)
        {
            IElement hilMembership;
            IList<IElement> hilPortMemberships = GetHilPortMemberships(ecuID, out hilMembership);
            // Entries are matched by the string form of HilPortID against the port's Id. More than
            // one entry for the same id makes SingleOrDefault throw.
            IElement hilPortMembership = hilPortMemberships.SingleOrDefault(x => x.GetParameter("HilPortID").Value.ToString() == hilPort.Id);
            if (hilPortMembership != null)
            {
                // Reference equality is checked as well. An entry whose id matches but whose
                // HilPort parameter holds a different object counts as not defined.
                if (!ReferenceEquals(hilPort, GetParameter<IElement>(hilPortMembership, "HilPort"))) return null;
                return hilPortMembership;
            }
            return null;
        }

        /// <summary>
        /// Builds a HILPortMembership that stores the port object, its id, the membership number
        /// and its slot id, and connects it under parent. The caller supplies the id.
        /// </summary>
        private IElement CreateHILPortMembership(IDataStructureSuperUser torneTecNodeData, string id, IElement parent, IElement hilPort, int membership, SendMessage sendMessage)
        {
            var separateHilPortMembership = torneTecNodeData.CreateElement(id, EElementType.HILPortMembership);
            separateHilPortMembership.GetParameter("HilPort").Value = hilPort;
            separateHilPortMembership.GetParameter("HilPortID").Value = hilPort.Id;
            separateHilPortMembership.GetParameter("Membership").Value = membership;
            // Storing the slot id lets a later SetHilPortsMembership match this port through its
            // slot map.
            separateHilPortMembership.GetParameter("SlotID").Value = GetSlotId(hilPort, kMatrixData);
            torneTecNodeData.ConnectElements(parent.Id, separateHilPortMembership.Id);
            return separateHilPortMembership;
        }
        private static int GetSlotId(IElement hilPort, IKMatrixData kMatrixData)
        {
            var eCUFrameRef = hilPort.GetChildren(EElementType.HILPDU)[0];
            var frame = eCUFrameRef.GetParameter("ECUFrameRef").Value as IObjectBase;
            return Convert.ToInt32(kMatrixData.Entities.Frame.Data.SlotId.GetValue(frame));
        }

        /// <summary>
        /// Direction default: an in port gets the TX number, a simulated out port the RX number,
        /// any other port the monitoring number. With TX 1, RX 2 and monitoring 3, a non-simulated
        /// out port gets 3.
        /// </summary>
        private static int GetHilPortRelevantMembership(IElement hilPort, int txCCMembership, int rxCCMembership, int monitoringCCMembership)
        {
            if (hilPort == null) throw new ArgumentNullException("hilPort");
            if (hilPort.Type == EElementType.HILInPort) return txCCMembership;
            if ((bool)hilPort.GetParameter("IsSimulated").Value) return rxCCMembership;
            return monitoringCCMembership;
        }

        /// <summary>
        /// Returns the HILMembership with the given EcuID under the first ProjectSettings element,
        /// or null if none matches.
        /// </summary>
        internal IElement GetMembership(string ecuID)
        {
            IElement hilTestCell = GetdSPACENodeData().GetElements(EElementType.ProjectSettings)[0];
            IList<IElement> hilMemberships = hilTestCell.GetChildren(EElementType.HILMembership);
            return hilMemberships.SingleOrDefault(x => x.GetParameter("EcuID").Value.ToString() == ecuID);
        }
        /// <summary>
        /// Accepts EcuToMembershipDictionary either as a dictionary of objects or as a dictionary
        /// of string-to-int dictionaries. A missing key, here or in the nested lookups, is rethrown
        /// as ArgumentException with the same message.
        /// </summary>
        internal void LoadCCMembership(IDictionary<string, object> businessProjectNode)
        {
            try
            {
                var memberNumbersDictionary = businessProjectNode["EcuToMembershipDictionary"] as IDictionary<string, object>;
                if (memberNumbersDictionary != null)
                {
                    LoadCCMembershipDataObject(memberNumbersDictionary);
                }
                else
                {
                    // Second shape: each ECU maps straight to its TX, RX and Monitoring numbers,
                    // with no separate port definitions.
                    var memberShipDictionaryInt = businessProjectNode["EcuToMembershipDictionary"] as IDictionary<string, IDictionary<string, int>>;
                    LoadCCMembershipDataObject(memberShipDictionaryInt);
                }
            }
            catch (KeyNotFoundException e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }

        /// <summary>
        /// ECUs present in the project but absent from the dictionary keep their current numbers.
        /// </summary>
        private void LoadCCMembershipDataObject<T>(IDictionary<string, T> ecuToMembershipsDictionary)
        {
            IElement hilTestCell = GetdSPACENodeData().GetElements(EElementType.ProjectSettings)[0];
            foreach (var dataObject in hilTestCell.GetChildren(EElementType.HILMembership))
            {
                var ecuId = dataObject.GetParameter("EcuID").Value.ToString();
                T membershipsObject;
                if (ecuToMembershipsDictionary.TryGetValue(ecuId, out membershipsObject))
                {
                    // In the object-valued shape a value can be a dictionary holding
                    // MembershipNumbers and SeparateDefinedHilPorts. With the typed string-to-int
                    // shape this cast yields null, and the else branch reads the numbers directly.
                    var memberShipDictionarySpecificAbstract = membershipsObject as IDictionary<string, object>;
                    if (memberShipDictionarySpecificAbstract != null)
                    {
                        var memberShipDictionary = memberShipDictionarySpecificAbstract["MembershipNumbers"] as IDictionary<string, int>;
                        // The keys TX, RX and Monitoring must all be present, otherwise
                        // KeyNotFoundException is raised and surfaces as ArgumentException.
                        SetParameter(dataObject, "TxCCMembership", memberShipDictionary["TX"]);
                        SetParameter(dataObject, "RxCCMembership", memberShipDictionary["RX"]);
                        SetParameter(dataObject, "MonitoringCCMembership", memberShipDictionary["Monitoring"]);
                        LoadSeparateDefinedHilPorts(memberShipDictionarySpecificAbstract, dataObject);
                    }
                    else
                    {
                        var memberShipDictionary = membershipsObject as IDictionary<string, int>;
                        SetParameter(dataObject, "TxCCMembership", memberShipDictionary["TX"]);
                        SetParameter(dataObject, "RxCCMembership", memberShipDictionary["RX"]);
                        SetParameter(dataObject, "MonitoringCCMembership", memberShipDictionary["Monitoring"]);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces all of the ECU's port entries with those listed under SeparateDefinedHilPorts,
        /// keyed by port id. It writes each port's CCMembership directly, without a WCET
        /// recalculation.
        /// </summary>
        private void LoadSeparateDefinedHilPorts(IDictionary<string, object> dataObjectDictionary, IElement hilEcuMembership)
        {
            // A snapshot is taken with ToList before deleting, so the deletions do not alter the
            // sequence being walked.
            var oldHilPortMemberships = hilEcuMembership.GetChildren(EElementType.HILPortMembership).ToList();
            foreach (var elementOld in oldHilPortMemberships)
            {
                m_torneTecNodeData.DeleteElement(elementOld.Id);
            }

            var hilPorts = dataObjectDictionary["SeparateDefinedHilPorts"] as IDictionary<string, int>;
            foreach (var hilPortDefinition in hilPorts)
            {
                var hilPortId = hilPortDefinition.Key;
                var ccMembership = hilPortDefinition.Value;
                IElement hilPort;
                // Port ids that are not present in the node data's elements are skipped silently.
                if (GetdSPACENodeData().Elements.TryGetValue(hilPortId, out hilPort))
                {
                    CreateHILPortMembership(m_torneTecNodeData, Guid.NewGuid().ToString(), hilEcuMembership, hilPort, ccMembership, m_SendMessage);
                    hilPort.GetParameter("CCMembership").Value = ccMembership;
                }
            }
        }
        /// <summary>
        /// Reuses the first CRCDataStructure under the test cell, or creates one with the fixed id
        /// "CRCDataStructure" and connects it there.
        /// </summary>
        internal void LoadCrcData(IDictionary<string, object> businessProjectNode)
        {
            var hilTestCell = GetdSPACENodeData().GetElements(EElementType.ProjectSettings)[0];
            IElement crcDataStructure;
            if (hilTestCell.GetChildren(EElementType.CRCDataStructure).Count > 0)
            {
                crcDataStructure = hilTestCell.GetChildren(EElementType.CRCDataStructure)[0];
            }
            else
            {
                var nodeData = m_torneTecNodeData;
                crcDataStructure = nodeData.CreateElement("CRCDataStructure", EElementType.CRCDataStructure);
                nodeData.ConnectElements(hilTestCell.Id, crcDataStructure.Id);
            }
            // Missing keys fall back to defaults: the relative-path flags default to true and the
            // paths to empty strings.
            SetParameter(crcDataStructure, "IsCrcHeaderFilePathRelativeIfPossible", GetValueToKey(businessProjectNode, "IsCrcHeaderPathRelative", true));
            SetParameter(crcDataStructure, "IsIncludePathRelativeIfPossible", GetValueToKey(businessProjectNode, "IsIncludePathRelative", true));
            SetParameter(crcDataStructure, "IsFrameIdFilePathRelativeIfPossible", GetValueToKey(businessProjectNode, "IsFramePathRelative", true));
            SetParameter(crcDataStructure, "CrcHeaderFilePath", GetValueToKey(businessProjectNode, "CRCHeaderPath", ""));
            SetParameter(crcDataStructure, "IncludePath", GetValueToKey(businessProjectNode, "CRCIncludePath", ""));
            SetParameter(crcDataStructure, "FrameIdFilePath", GetValueToKey(businessProjectNode, "FrameIDPath", ""));
            // A missing AlgorithmDefinitionList yields an empty list, so no algorithm definitions
            // are created.
            var algorithmDefinitionDictionaryList = GetValueToKey(businessProjectNode, "AlgorithmDefinitionList", (IList<IDictionary<string, object>>)new List<IDictionary<string, object>>());
            var crcAlgorithmList = crcDataStructure.GetChildren(EElementType.CRCAlgorithm);
            crcAlgorithmList.Clear();
            foreach (var algorithmDefinitionDictionary in algorithmDefinitionDictionaryList)
            {
                try
                {
                    var name = algorithmDefinitionDictionary["Name"] as string;
                    // Index must be a boxed int; any other boxed type makes the cast throw
                    // InvalidCastException, which is not caught here.
                    var index = (int)algorithmDefinitionDictionary["Index"];
                    // Each definition gets a fresh GUID id and is created under the CRC data
                    // structure.
                    CreateAlgorithmDefinition(Guid.NewGuid().ToString(), name, index, false,
                        crcDataStructure);
                }
                catch (KeyNotFoundException e)
                {
                    throw new ArgumentException(e.Message, e);
                }
            }
            // Called once, after all definitions from the old project have been created.
            RebuildCRCAlgorithmList(m_torneTecNodeData);
        }
        /// <summary>
        /// Does nothing if the port has no separate entry. Otherwise the entry is removed and the
        /// port is reset to its direction default. If IsConfigurationConsistent is false
        /// afterwards, an entry with the previous membership is recreated.
        /// </summary>
        public void UndefineSeparateHilPortMembership(IElement hilPort, IElement hilEcuMembership)
        {
            if (hilPort == null) throw new ArgumentNullException("hilPort");
            IList<IElement> children = hilEcuMembership.GetChildren(EElementType.HILPortMembership);
            IElement separateHilPortMembership = children.SingleOrDefault(x => x.GetParameter("HilPortID").Value.ToString() == hilPort.Id);
            if (separateHilPortMembership == null)
            {
                return;
            }
            RemoveAndResetSeparateHilPortMembership(hilPort, hilEcuMembership);
            if (!IsConfigurationConsistent)
            {
                // Reads the number from the element obtained before removal, so it is the value
                // the port had before undefining.
                var hilPortMembership = GetParameter<int>(separateHilPortMembership, "Membership");
                AddAndSetSeparateHilPortMembership(hilPort, hilPortMembership);
            }
        }

        /// <summary>
        /// Deletes the entry through the node data if it is registered there. Otherwise it unlinks
        /// the entry from both the child list and the parent list by hand. In every case it then
        /// resets the port's CCMembership from the ECU's numbers and recalculates WCET.
        /// </summary>
        private void RemoveAndResetSeparateHilPortMembership(IElement hilPort, IElement hilEcuMembership)
        {
            if (hilPort == null) throw new ArgumentNullException("hilPort");
            IList<IElement> children = hilEcuMembership.GetChildren(EElementType.HILPortMembership);
            IElement separateHilPortMembership = children.SingleOrDefault(x => x.GetParameter("HilPortID").Value.ToString() == hilPort.Id);
            if (separateHilPortMembership != null)
            {
                if (m_torneTecNodeData.ContainsElement(separateHilPortMembership.Id))
                {
                    m_torneTecNodeData.DeleteElement(separateHilPortMembership.Id);
                }
                else
                {
                    if (hilEcuMembership.GetChildren(EElementType.HILPortMembership).Contains(separateHilPortMembership))
                    {
                        hilEcuMembership.GetChildren(EElementType.HILPortMembership).Remove(separateHilPortMembership);
                    }
                    if (separateHilPortMembership.GetParents(EElementType.HILMembership).Contains(hilEcuMembership))
                    {
                        separateHilPortMembership.GetParents(EElementType.HILMembership).Remove(hilEcuMembership);
                    }
                }
            }
            hilPort.GetParameter("CCMembership").Value = GetHilPortRelevantMembership(hilPort, hilEcuMembership);
            RecalculateWCETForAllTasks();
        }

        /// <summary>
        /// Finds the ECU membership through the port's ECUId and creates an entry only if none
        /// exists for this port id. An existing entry keeps its stored Membership, but the port's
        /// CCMembership is set to hilPortMembership either way.
        /// </summary>
        private void AddAndSetSeparateHilPortMembership(IElement hilPort, int hilPortMembership)
        {
            if (hilPort == null) throw new ArgumentNullException("hilPort");
            var hilTestCell = GetdSPACENodeData().GetElements(EElementType.ProjectSettings)[0];
            IList<IElement> hilMemberships = hilTestCell.GetChildren(EElementType.HILMembership);
            IElement hilMembership = hilMemberships.SingleOrDefault(x => x.GetParameter("EcuID").Value.ToString() == GetParameter<string>(hilPort, "ECUId"));
            IList<IElement> portMemberships = hilMembership.GetChildren(EElementType.HILPortMembership);
            IElement separateHilPortMembership = portMemberships.SingleOrDefault(x => x.GetParameter("HilPortID").Value.ToString() == hilPort.Id);
            if (separateHilPortMembership == null)
            {
                CreateHILPortMembership(m_torneTecNodeData, Guid.NewGuid().ToString(), hilMembership, hilPort, hilPortMembership, m_SendMessage);
            }
            hilPort.GetParameter("CCMembership").Value = hilPortMembership;
            RecalculateWCETForAllTasks();
        }

        /// <summary>
        /// Reads the ECU element's three numbers and applies the direction rule to them.
        /// </summary>
        private int GetHilPortRelevantMembership(IElement hilPort, IElement hilEcuMembership)
        {
            var txCCMembership = GetParameter<int>(hilEcuMembership, "TxCCMembership");
            var rxCCMembership = GetParameter<int>(hilEcuMembership, "RxCCMembership");
            var monitoringCCMembership = GetParameter<int>(hilEcuMembership, "MonitoringCCMembership");
            return GetHilPortRelevantMembership(hilPort, txCCMembership, rxCCMembership, monitoringCCMembership);
        }
        /// <summary>
        /// Throws ElementDoesNotExistException for an unknown node id. It then sets the
        /// transmission mode on every TX buffer of the node's ClusterStaticSlots whose slot id is
        /// within the cluster's static slot count.
        /// </summary>
        public void SetStaticTXBuffersTransmissionMode(string nodeId, EBufferTransmissionMode transmissionMode)
        {
            if (
               !m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            var node = m_torneTecNodeData.GetElement(nodeId);
            // Assumes the node has a HILCluster parent. Indexing [0] throws if it has none.
            var cluster = node.GetParents(EElementType.HILCluster)[0];
            // Convert with formatProvider accepts the parameter whether it is stored as a number
            // or as a string.
            var gNumberOfStaticSlots = Convert.ToUInt32(cluster.GetParameter("gNumberOfStaticSlots").Value, formatProvider);
            var clusterStaticSlotList = node.GetChildren(EElementType.ClusterStaticSlots);
            foreach (var clusterStatic in clusterStaticSlotList)
            {
                var bufferList = clusterStatic.GetChildren(EElementType.Buffer);
                foreach (var buffer in bufferList)
                {
                    if ((EBufferDirection)buffer.GetParameter("BufferDirection").Value == EBufferDirection.TxBuffer)
                    {
                        var slotId = Convert.ToUInt32(buffer.GetParameter("SlotId").Value, formatProvider);
                        // Slots up to and including the static count qualify: with 60 static
                        // slots, slot 60 is set and slot 61 is left as it is.
                        if (slotId <= gNumberOfStaticSlots)
                        {
                            if (buffer.GetChildren(EElementType.HILLPDU).Count > 0)
                            {
                                var LPDUElement = buffer.GetChildren(EElementType.HILLPDU)[0];
                                var lpdu = (IObjectBase)LPDUElement.GetParameter("ECULPDURef").Value;
                                // Only the first HILLPDU child is checked.
                                if (IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(lpdu))//extra check für XCP LPDUs
                                {
                                    // Such buffers always get TransmitEvenIfLPDUHasNotBeenUpdated,
                                    // whatever mode was requested.
                                    buffer.GetParameter("BufferTransmissionMode").Value = EBufferTransmissionMode.TransmitEvenIfLPDUHasNotBeenUpdated;
                                }
                                else
                                {
                                    buffer.GetParameter("BufferTransmissionMode").Value = transmissionMode;
                                }
                            }
                            else
                            {
                                // A buffer with no HILLPDU child takes the requested mode.
                                buffer.GetParameter("BufferTransmissionMode").Value = transmissionMode;
                            }
                        }
                    }
                }
            }
        }
    }
}
