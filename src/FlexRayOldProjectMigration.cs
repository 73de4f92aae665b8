/*
 * Upgrades a project data model saved by older tool versions so that it matches the current
 * structure. Migrate is the entry point: it stores the data references, applies an early
 * correction, rebuilds the structure, restores references and runs consistency checks. It then
 * walks a ladder of version checks on two assembly-version parameters of the root element, and
 * each block runs the helpers that project lacks and stamps a newer version so that later blocks
 * skip. The helpers edit the shared data model in place through element parameters, connect and
 * delete calls, and in RegisterElement through reflection on its private collections. Notices go
 * through the SendMessage delegate given to the constructor, DataSetOrClearedEvent fires when
 * migration ends, and RefreshAfterECUNetworkRead separately recomputes the PDU mode and the cycle
 * timing values.
 */
using TorneTec.Hbc.Data;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{

    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Gets or Sets whether the curent ECU network is dual Channel
        /// </summary>
        public bool IsDualChannelCluster { get; set; }
        #region Attributes

        /// <summary>
        /// Highest GUI component "Version" that ComplexDataStructureMigrator accepts; a project
        /// stored with 4 or more is rejected as written by a newer version.
        /// </summary>
        private const int m_CurrentProjectFileVersion = 3;
        private IKMatrixData kMatrixData;
        /// <summary>
        /// Holds the data model
        /// </summary>
        private IDataStructureSuperUser m_torneTecNodeData;
        /// <summary>
        /// Delegate for user notices such as default substitutions and newer-file errors; it is
        /// invoked without a null check, so the constructor needs a non-null value.
        /// </summary>
        private SendMessage m_SendMessage;
        /// <summary>
        /// True when the first top node of the network data is marked PDU based;
        /// RefreshAfterECUNetworkRead resets it to false and sets it only from a non-null flag.
        /// </summary>
        private bool m_PDUMode = false;
        /// <summary>
        /// These timing values are derived in RefreshAfterECUNetworkRead from the HIL cluster
        /// parameters, in the unit of gdMacrotick; they stay 0 until that method runs.
        /// </summary>
        private double gdStaticSlot;
        private double gdStaticPart;
        private double gdDynamicPart;
        private double gdCycle;
        private IElementSuperUser torneTecNodeCluster;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public FlexRayOldProjectMigration(SendMessage sendMessage)
        {
            this.m_SendMessage = sendMessage;

        }

        /// <summary>
        /// Set KMatrix
        /// </summary>
        public void SetDataStructuresReferences(IKMatrixData kMatrixData, IDataStructureSuperUser torneTecNodeData)
        {
            // Migrate assigns the same two fields itself, so this call is needed only when the
            // instance is used outside Migrate, for example before RefreshAfterECUNetworkRead,
            // which reads both.
            this.kMatrixData = kMatrixData;
            this.m_torneTecNodeData = torneTecNodeData;
        }

        /// <summary>
        /// Get torneTec FlexRayNode data
        /// </summary>
        public IDataStructure GetdSPACENodeData()
        {
            // Returns the stored super-user data structure through its read-only interface; a cast
            // yields the same object that the migration edits, not a copy.
            return (IDataStructure)m_torneTecNodeData;
        }

        /// <summary>
        /// Reads a saved GUI setting by key. A present value is cast to T, so the stored object
        /// must already have that type: a boxed int read as bool throws InvalidCastException. A
        /// missing key yields defaultValue and an information message naming "GUI." plus the key.
        /// </summary>
        private T GetValueToKey<T>(IDictionary<string, object> dictionary, string key, T defaultValue)
        {
            object value;
            if (dictionary.TryGetValue(key, out value))
            {
                return (T)value;
            }
            else
            {
                m_SendMessage(MessageIDList.MssAlgorithmSetToDefault,
                    MessagePriority.Information,
                    this, new object[] { string.Format("GUI.{0}", key), string.Format("Set to default value: {0}", defaultValue) });
                return defaultValue;
            }
        }

        /// <summary>
        /// Each source parameter is matched to the target parameter with the same Id, and its
        /// configurability, Min, Max and Value are copied; target parameters with no source
        /// counterpart keep their values.
        /// </summary>
        private void CopyParameterValues(IElement sourceElement, IElement targetElement)
        {
            foreach (var srcParameter in sourceElement.GetParameters().Values)
            {
                targetElement.GetParameter(srcParameter.Id).Configurable = srcParameter.Configurable;
                targetElement.GetParameter(srcParameter.Id).Min = srcParameter.Min;
                targetElement.GetParameter(srcParameter.Id).Max = srcParameter.Max;
                targetElement.GetParameter(srcParameter.Id).Value = srcParameter.Value;
            }
        }

        /// <summary>
        /// Adds an element to the data structure's internal lookup tables without its public API,
        /// by reading the fields m_ElementCollection, m_ElementDictionary and
        /// m_SuperUserElementDictionary via reflection; renaming those fields breaks this only at
        /// run time.
        /// </summary>
        private void RegisterElement(IElement element)
        {
            FieldInfo elementCollFieldInfo = m_torneTecNodeData.GetType().GetField("m_ElementCollection", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            FieldInfo elementDictionaryFieldInfo = m_torneTecNodeData.GetType().GetField("m_ElementDictionary", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            FieldInfo superUserElementDictionaryFieldInfo = m_torneTecNodeData.GetType().GetField("m_SuperUserElementDictionary", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

            // Each add below is guarded by a contains check, so registering the same element twice
            // leaves one entry per table; MigrationTo2_6 and DataModelCorrection2_6 depend on this
            // for elements that may already be present.
            var elementCollection = (IDictionary<string, IElement>)elementCollFieldInfo.GetValue(m_torneTecNodeData);
            var elementDictionary = (IDictionary<EElementType, IList<IElement>>)elementDictionaryFieldInfo.GetValue(m_torneTecNodeData);
            var superUserElementDictionary = (IDictionary<EElementType, IList<IElementSuperUser>>)superUserElementDictionaryFieldInfo.GetValue(m_torneTecNodeData);

            if (!elementCollection.ContainsKey(element.Id))
            {
                elementCollection.Add(element.Id, element);
            }

            // The per-type lists must already exist for element.Type, since the dictionary indexer
            // is used directly, and the element must implement IElementSuperUser for the cast
            // below.
            if (!elementDictionary[element.Type].Contains(element))
            {
                elementDictionary[element.Type].Add(element);
            }

            if (!superUserElementDictionary[element.Type].Contains((IElementSuperUser)element))
            {
                superUserElementDictionary[element.Type].Add((IElementSuperUser)element);
            }
        }

        /// <summary>
        /// Migration method
        /// </summary>
        /// <param name="kMatrixData"></param>
        /// <param name="torneTecNodeData"></param>
        /// <param name="complexDataStructure"></param>
        public IDataStructureSuperUser Migrate(IKMatrixData kMatrixData, IDataStructureSuperUser torneTecNodeData, IDictionary<string, object> complexDataStructure)
        {
            // Overwrites any references set earlier, so every helper below works on the model
            // passed to this call.
            this.kMatrixData = kMatrixData;
            this.m_torneTecNodeData = torneTecNodeData;

            // The first root element carries the two assembly-version parameters that drive the
            // ladder below; this local hides the field of the same name.
            IElement torneTecNodeCluster = (IElement)m_torneTecNodeData.GetElements(EElementType.EtRoot)[0];

            Version beforeVersionChanges = new Version(1, 9, 0, 1);
            Version currentVersion = new Version(1, 8, 0, 1);
            bool isCurrentVersion = false;
            if (torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value != null)
            {
                if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < currentVersion)
                {
                    DataModelCorrection2_6();
                }
                else if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value == currentVersion)
                {
                    DataModelCorrection2_6();
                    isCurrentVersion = true;
                }
            }

            // The rebuild comes before references are restored and checked, so the checks see the
            // structure after DataModelCorrection2_6.
            m_torneTecNodeData.RebuildStructureAndUpdate();
            SetDataStructuresReferences(this.kMatrixData, m_torneTecNodeData);
            // Any exception from restoring references becomes the same ArgumentException that the
            // two checks throw, so callers see one "Project load failed" outcome for all three
            // steps.
            try
            {
                RestoreReferencesBetweenDataStructures(false);
            }
            catch
            {
                throw new ArgumentException("Project load failed");
            }

            if (!CheckProjectDataConsistency())
            {
                throw new ArgumentException("Project load failed");
            }

            if (!CheckConfigurationConsistency(true))
            {
                throw new ArgumentException("Project load failed");
            }

            if (torneTecNodeCluster.GetParameter("DataManagerAssemblyVersion").Value == null)
            {
                //version < v1.10
                CreateLPDUsAfterOldProjecLoad(false);
                UpdatePortParametersAfterOldProjecLoad(false);
                UpdateFramePayloadLengthManipulationProperty(false);

                torneTecNodeCluster.GetParameter("DataManagerAssemblyVersion").Value = new Version(1, 10, 0, 1);
            }

            Version version1_9 = new Version(1, 9, 0, 1);
            if ((Version)torneTecNodeCluster.GetParameter("DataManagerAssemblyVersion").Value < version1_9)
            {
                //version < v1.9
                UpdateFramePayloadLengthManipulationProperty(false);

                torneTecNodeCluster.GetParameter("DataManagerAssemblyVersion").Value = new Version(1, 10, 0, 1);
            }
            if (torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value == null)
            {
                //version < v1.1
                MigrationTo2_2();
                UpdateIgnoreUpdateBitProperty();
                UpdateAliveCounterProperty();
                UpdateTRCVariableProperty();
                MigrationTo2_0();
                MigrationTo2_3();
                MigrationTo2_3_1(new Version(1, 0, 0, 1));
                MigrationTo2_5_1();
                MigrationTo2_6();
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            Version version1_1 = new Version(1, 1, 0, 1);
            if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < version1_1)
            {
                MigrationTo2_0();
                MigrationTo2_2();
                MigrationTo2_3();
                MigrationTo2_3_1((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value);
                MigrationTo2_5_1();
                MigrationTo2_6();
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            Version version1_3 = new Version(1, 3, 0, 1);
            if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < version1_3)
            {
                MigrationTo2_2();
                MigrationTo2_3();
                MigrationTo2_3_1((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value);
                MigrationTo2_5_1();
                MigrationTo2_6();
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            Version version1_4 = new Version(1, 4, 0, 1);
            if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < version1_4)
            {
                MigrationTo2_3();
                MigrationTo2_3_1((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value);
                MigrationTo2_5_1();
                MigrationTo2_6();
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            Version version1_4_1 = new Version(1, 4, 1, 1);
            if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < version1_4_1)
            {
                MigrationTo2_3_1((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value);
                MigrationTo2_5_1();
                MigrationTo2_6();
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            // Runs whenever GUI data is supplied, regardless of the stored version, and needs a
            // "GUIComponent" entry in the dictionary. MigrationTo2_6 and DataModelCorrection2_7
            // can therefore run more than once for one project if a later version block also
            // applies.
            if (complexDataStructure != null)
            {
                //after migration to 2.4
                SynchronizeEcuMemberhships();
                ComplexDataStructureMigrator(complexDataStructure["GUIComponent"]);
                MigrationTo2_6();
                DataModelCorrection2_7();
            }

            Version version1_7 = new Version(1, 7, 0, 1);
            if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < version1_7)
            {
                MigrationTo2_5_1();
                MigrationTo2_6();
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < currentVersion)
            {
                MigrationTo2_6();
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            if (isCurrentVersion)
            {
                MigrationTo2_6();
            }

            Version version1_9_forLGSRelease = new Version(1, 9, 0, 1);

            if ((Version)torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value < version1_9_forLGSRelease)
            {
                DataModelCorrection2_7();
                torneTecNodeCluster.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = beforeVersionChanges;
            }

            // Runs unconditionally at the end, since it only fills missing flags.
            DataModelCorrection3_0();

            // Subscribers are notified after all migration steps finish and before the model is
            // returned.
            OnDataSetOrCleared();

            return m_torneTecNodeData;
        }

        /// <summary>
        /// Sets the TX and RX payload-length-manipulable flags to false on PLDU root and instance
        /// elements where the value is null. Existing true or false values are kept, so repeated
        /// runs change nothing.
        /// </summary>
        private void DataModelCorrection3_0()
        {
            foreach (IElementSuperUser plDURootElement in m_torneTecNodeData.GetElements(EElementType.EtPLDURoot))
            {
                if (plDURootElement.GetParameter("IsTXPayloadLengthManipulable").Value == null)
                {
                    plDURootElement.GetParameter("IsTXPayloadLengthManipulable").Value = false;
                }
                if (plDURootElement.GetParameter("IsRXPayloadLengthManipulable").Value == null)
                {
                    plDURootElement.GetParameter("IsRXPayloadLengthManipulable").Value = false;
                }
            }
            foreach (IElementSuperUser plDUInstanceElement in m_torneTecNodeData.GetElements(EElementType.EtPLDUInstance))
            {
                if (plDUInstanceElement.GetParameter("IsTXPayloadLengthManipulable").Value == null)
                {
                    plDUInstanceElement.GetParameter("IsTXPayloadLengthManipulable").Value = false;
                }
                if (plDUInstanceElement.GetParameter("IsRXPayloadLengthManipulable").Value == null)
                {
                    plDUInstanceElement.GetParameter("IsRXPayloadLengthManipulable").Value = false;
                }
            }
        }

        /// <summary>
        /// Extracts the GUI settings that were saved with the project
        /// </summary>
        private void ComplexDataStructureMigrator(object complexDataStructure)
        {
            // Non-dictionary input is accepted only as the string "Dummy", which returns without
            // changes; null or any other value throws ArgumentException.
            IDictionary<string, object> gui = complexDataStructure as IDictionary<string, object>;
            if (gui == null)
            {
                String strLGSMigrator = complexDataStructure as string;
                if (strLGSMigrator != null && strLGSMigrator.Equals(@"Dummy"))
                {
                    return;
                }
                throw new ArgumentException();
            }
            // "as int?" gives null when the stored value is not a boxed int, so a version saved as
            // another numeric type is reported as missing; a missing "Version" key throws from the
            // dictionary indexer instead.
            int? version = gui["Version"] as int?;
            if (!version.HasValue)
            {
                throw new ArgumentException("No version number found.");
            }
            // Versions equal to or lower than the constant pass: 3 is read, while 4 logs an error
            // message and aborts the load.
            if (version.Value > m_CurrentProjectFileVersion)
            {
                m_SendMessage(MessageIDList.MssProjectFileWrittenWithNewerVersion,
                    MessagePriority.Error, this, null);
                throw new ArgumentException("The project was saved with a newer version.");
            }

            // Settings go into the first ProjectSettings element, and keys missing from the saved
            // GUI data fall back to the given defaults through GetValueToKey. The saved key
            // "PhysicalDataTypesAreDeduced" feeds the parameter "ArePhysicalDataTypesDeduced".
            var generalSettingsElement = m_torneTecNodeData.GetElements(EElementType.ProjectSettings)[0] as IElement;

            generalSettingsElement.GetParameter("UseFillBits").Value = GetValueToKey(gui, "UseFillBits", false);

            //v.2.2
            SetParameter(generalSettingsElement, "BufferTransmissionMode",
                GetValueToKey(gui, "BufferTransmissionMode", EBufferTransmissionMode.EBTMCombined));

            // v2.4
            SetParameter(generalSettingsElement, "ArePhysicalDataTypesDeduced", GetValueToKey(gui, "PhysicalDataTypesAreDeduced", false));

            LoadCCMembership(gui);
            LoadCrcData(gui);
        }

        //******************************         v 2.2         ******************************//
        private void SetBufferTransmissionMode(EBufferTransmissionMode value)
        {
            // Uses the first root-signal element only; without one the mode is not applied and no
            // error is raised.
            var root = m_torneTecNodeData.GetElements(EElementType.EtRootSignal).FirstOrDefault();
            if (root != null)
            {
                SetStaticTXBuffersTransmissionMode(root.Id, value);
            }
        }

        /// <summary>
        /// In Migrate's null-version chain this runs after MigrationTo2_2, while in the 1.1 block
        /// it runs before it.
        /// </summary>
        private void MigrationTo2_0()
        {
            //V1.0 -> V2.0
            UpdateVersion2_0Parameters(this.m_torneTecNodeData);

            CheckRawDataAccessConsistency();

            SetDefaultSlotSafetyMarginsFactor();
        }

        private void MigrationTo2_2()
        {
            CorrectHILChannelId();

            ConnectChannelsWithPortsAfterSingleChannelOldProjectLoad();

            ResetAllLPDUCommonBufferModeParameters();
        }

        private void MigrationTo2_3()
        {
            CreateProjectSettingsElement();
        }

        private void MigrationTo2_3_1(Version ProjectVersion)
        {
            Version verLFG1_2_1 = new Version(1, 2, 1, 1);
            if (ProjectVersion != verLFG1_2_1)
            {
                // bug was fixed in LGM 1.3.0 / KMatrix 1.5.0: when old project was openend frame payload length manipulation was wrongly determined for XCP frames
                UpdateXCPFramePayloadLengthManipulationProperty();
                SetGenerateCommitAPIFunctionParameter();
            }
        }

        private void MigrationTo2_5_1()
        {
            SetDefaultSwitchCodes();
        }

        private void MigrationTo2_6()
        {
            // Takes the first ProjectSettings element, so at least one must exist when this runs.
            IElement projectSettings = GetdSPACENodeData().GetElements(EElementType.ProjectSettings)[0];
            SynchronizeEcuMemberhships();
            foreach (IElement ecu in projectSettings.GetChildren(EElementType.HILMembership))
            {
                SynchronizeMemberships(ecu);
                // The port memberships are copied into a new list before the loop, so iteration
                // still works if UndefineSeparateHilPortMembership changes the ECU's child
                // collection.
                var pdus = new List<IElement>(ecu.GetChildren(EElementType.HILPortMembership));
                foreach (IElement pdu in pdus)
                {
                    // Each port membership stores the id of its port combination in HilPortID, and
                    // a null value there throws on ToString. Only separate HIL port combinations
                    // are undefined; other combination types are left as they are.
                    IElement portCombination = m_torneTecNodeData.GetElement(pdu.GetParameter("HilPortID").Value.ToString());
                    if (portCombination.Type == EElementType.EtSeparateHILPortCombination)
                    {
                        UndefineSeparateHilPortMembership(portCombination, ecu);
                    }
                }
                // Each ECU membership is registered in the internal tables, and RegisterElement
                // ignores entries already present.
                RegisterElement(ecu);
            }

        }

        /// <summary>
        /// Corrects DataModel created with Kmatrix 1.7.3
        /// </summary>
        private void DataModelCorrection2_6()
        {
            //v v0.9.0 -> 1.8
            IDataStructureSuperUser OldDataStructure = (IDataStructureSuperUser)GetdSPACENodeData();
            // Does nothing when there is no ProjectSettings element.
            if (GetdSPACENodeData().GetElements(EElementType.ProjectSettings).Count > 0)
            {
                IElement projectSettings = OldDataStructure.GetElements(EElementType.ProjectSettings)[0] as IElement;
                // The CRC data structures are copied into a separate list first because the loop
                // below can unregister them from projectSettings.
                IList<IElement> oldContentCrcDataStructures = new List<IElement>();
                foreach (IElement crcDataStructure in projectSettings.GetChildren(EElementType.CRCDataStructure))
                {
                    oldContentCrcDataStructures.Add(crcDataStructure);
                }
                IElement rootCRCDataStructure;
                // With none present, a fresh empty CRCDataStructure is created and connected, so
                // DataModelCorrection2_7 later finds one at index 0.
                if (oldContentCrcDataStructures.Count == 0)
                {
                    // if no old configuration exists create new CRCDefinitions
                    rootCRCDataStructure = ((IDataStructureSuperUser)GetdSPACENodeData()).CreateElement("CRCDataStructure", EElementType.CRCDataStructure);
                    m_torneTecNodeData.ConnectElements(projectSettings.Id, rootCRCDataStructure.Id);
                }
                else
                {
                    foreach (IElement algoritm in oldContentCrcDataStructures)
                    {
                        // Only CRC structures that hang under the settings but are missing from
                        // the data structure's id table are replaced; registered ones stay
                        // untouched. Each replacement takes the old parameters and the old
                        // algorithm children and is connected in place of the detached structure.
                        if (!OldDataStructure.Elements.ContainsKey(algoritm.Id))
                        {
                            try
                            {
                                ((IElementSuperUser)projectSettings).UnregisterChild((IElementSuperUser)algoritm);
                            }
                            catch (Exception)
                            {
                                //do nothing;
                            }

                            rootCRCDataStructure = OldDataStructure.CreateElement("CRCDataStructure", EElementType.CRCDataStructure) as IElement;
                            CopyParameterValues(algoritm, rootCRCDataStructure);

                            IList<IElement> oldRootCrcDataStructures = algoritm.GetChildren(EElementType.CRCAlgorithm);
                            foreach (IElement crcDataStructure in oldRootCrcDataStructures)
                            {
                                rootCRCDataStructure.GetChildren(EElementType.CRCAlgorithm).Add(crcDataStructure);
                            }
                            OldDataStructure.ConnectElements(projectSettings.Id, rootCRCDataStructure.Id);
                        }
                    }
                }

                // Every HIL ECU membership and its port memberships are registered, so elements
                // reached only through the settings tree become findable by id and by type.
                foreach (IElement hilEcuMembership in projectSettings.GetChildren(EElementType.HILMembership))
                {
                    RegisterElement(hilEcuMembership);
                    foreach (IElement hilPortMembership in hilEcuMembership.GetChildren(EElementType.HILPortMembership))
                    {
                        RegisterElement(hilPortMembership);
                    }
                }
            }
        }

        /// <summary>
        /// Corrects DataModel created with Kmatrix 1.9.0
        /// </summary>
        private void DataModelCorrection2_7()
        {
            // the assign function was defect (use name as identifier) therefore we have to assign
            // them in an other way:
            // We store all children in a list an remove them from the structure, begining of the
            // list children count times at element 0 in the structure
            // Algorithms are newly created and added after this procedure

            IElementSuperUser rootEllement = m_torneTecNodeData.GetElements(EElementType.CRCDataStructure)[0];
            // This is the root's own child list; it is cleared further down after all entries are
            // detached.
            IList<IElement> oldCRCDataStructures = rootEllement.GetChildren(EElementType.CRCAlgorithm);
            // list of all algorithms to restore
            List<IElement> oldAlgorithmsData = new List<IElement>(oldCRCDataStructures.Distinct());
            // A snapshot of all registered algorithms, so that deletions inside the loop don't
            // change what is iterated.
            List<IElementSuperUser> allExistigAlgorithms = new List<IElementSuperUser>(m_torneTecNodeData.GetElements(EElementType.CRCAlgorithm).Distinct());
            // dissconnect all algorithms from structure

            foreach (IElementSuperUser existingAlgorithm in allExistigAlgorithms)
            {

                IElement algorithm = existingAlgorithm;
                // Algorithms registered in the data structure but not under the root are first
                // connected to it, ignoring ElementsAlreadyConnectedException, and then deleted.
                if (!oldAlgorithmsData.Contains(algorithm))
                {
                    //algorithm is not saved in the data structure ->delete
                    try
                    {
                        m_torneTecNodeData.ConnectElements(rootEllement.Id, algorithm.Id);
                    }
                    catch (ElementsAlreadyConnectedException)
                    {
                        // do nothing this element was already connected 
                    }
                    m_torneTecNodeData.DeleteElement(algorithm.Id);
                }
            }




            // delete all element in the tree
            foreach (IElement algorithm in oldAlgorithmsData)
            {
                IElementSuperUser childElement = (IElementSuperUser)algorithm;
                // The old element objects stay in oldAlgorithmsData after deletion, so their
                // parameters can still be read when they are recreated below. Unregistering the
                // parent and the child separately, each ignoring ElementsNotConnectedException,
                // drops both directions of the link even when one is already gone.
                if (m_torneTecNodeData.ContainsElement(childElement.Id))
                {
                    m_torneTecNodeData.DeleteElement(childElement.Id);
                }

                try
                {
                    childElement.UnregisterParent(rootEllement);
                }
                catch (ElementsNotConnectedException)
                {
                    // already disconnected
                }

                try
                {
                    rootEllement.UnregisterChild(childElement);
                }
                catch (ElementsNotConnectedException)
                {
                    // already disconnected
                }
            }
            // delte children in root element ->no references to deleted algorithms
            oldCRCDataStructures.Clear();
            // recreate Algorithm and add it to parent element
            foreach (IElement oldAlgoritm in oldAlgorithmsData)
            {
                // Each algorithm is recreated with its old id, name, index and used flag after the
                // old element left the structure. Convert.ToInt32 turns a null Index into 0,
                // whereas a null Name or a non-bool IsUsed throws.
                String name = oldAlgoritm.GetParameter("Name").Value.ToString();
                String id = oldAlgoritm.Id;
                int index = Convert.ToInt32(oldAlgoritm.GetParameter("Index").Value);
                bool isUsed = (bool)oldAlgoritm.GetParameter("IsUsed").Value;
                CreateAlgorithmDefinition(id, name, index, isUsed, rootEllement as IElement);
            }
        }

        /// <summary>
        /// Raises DataSetOrClearedEvent with empty EventArgs; nothing happens when no handler is
        /// attached.
        /// </summary>
        protected void OnDataSetOrCleared()
        {
            if (this.DataSetOrClearedEvent != null)
            {
                this.DataSetOrClearedEvent(this, new EventArgs());
            }
        }

        public event EventHandler DataSetOrClearedEvent;

        public void RefreshAfterECUNetworkRead()
        {
            // PDU mode stays false when the network data has no PDU-based flag for its first top
            // node; First throws InvalidOperationException if there are no top nodes.
            m_PDUMode = false;
            //Refresh PDUMode
            var firstDBCFileBaseContainer = (IAbstractBusEntity)this.kMatrixData.Entities.Root;
            var firstDBCFileNode = firstDBCFileBaseContainer.TopNodes.First();
            var pduModeValue = this.kMatrixData.Entities.Root.Data.ECUNetworkFileIsPDUBased.GetValue(firstDBCFileNode);
            if (pduModeValue != null)
            {
                m_PDUMode = this.kMatrixData.Entities.Root.Data.ECUNetworkFileIsPDUBased.GetValue(firstDBCFileNode).Value;
            }

            //refresh timing information
            IElementSuperUser cluster = (IElementSuperUser)m_torneTecNodeData.GetRootElement().GetChildren(EElementType.HILCluster)[0];
            double gdMacrotick = Convert.ToDouble(cluster.GetParameter("gdMacrotick").Value, formatProvider);
            // The count parameters are unboxed as UInt32, so they must be stored as that exact
            // type; the minislot count and length multiply as UInt32 before the double factor
            // applies.
            gdStaticSlot = (UInt32)cluster.GetParameter("gdStaticSlot").Value * gdMacrotick;
            gdStaticPart = (UInt32)cluster.GetParameter("gNumberOfStaticSlots").Value * gdStaticSlot;
            UInt32 gdMinislot = (UInt32)cluster.GetParameter("gdMinislot").Value;
            gdDynamicPart = (UInt32)cluster.GetParameter("gNumberOfMinislots").Value * gdMinislot * gdMacrotick;
            // gdCycle is read as stored, not derived from the parts above.
            gdCycle = Convert.ToDouble(cluster.GetParameter("gdCycle").Value, formatProvider);
        }

        internal void RestoreReferencesBetweenDataStructures(bool silentMode)
        {
            // Migrate calls this with silentMode false; the second argument passed on is always
            // false.
            RestoreReferencesBetweenDataStructures(silentMode, false);
        }

    }
}
