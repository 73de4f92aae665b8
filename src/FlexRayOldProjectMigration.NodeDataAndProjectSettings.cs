/*
 * Builds the HIL side of the node data model from K-Matrix data. It creates a root skeleton of a
 * cluster, a node, one channel per K-Matrix channel, project settings and a CRC data structure,
 * then copies the K-Matrix cluster's FlexRay parameters onto the HIL cluster and derives gdBit
 * when it is missing. Helper methods detect XCP frames, derive min/max values from a coded bit
 * length, and set the IgnoreUpdateBit and alive counter properties on existing HIL elements. State
 * is shared through the fields m_torneTecNodeData, kMatrixData, the cached torneTecNodeCluster and
 * IsDualChannelCluster. The cluster lookup and the per-element updates only find elements that
 * were created before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using BusElement = torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IElement;
using BusElementType = torneTec.FlexRayMM.FlexRayDataModel.Interfaces.EElementType;
using BusElementSuperUser = torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IElementSuperUser;
using BusDataStructure = torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IDataStructureSuperUser;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
   public partial class FlexRayOldProjectMigration
   {
      /// <summary>
      /// A frame counts as used for XCP only when both checks pass: an XCP master is defined in the
      /// node data, and the frame has an XCP content type in the K-Matrix data.
      /// </summary>
      private static bool IsFrameUsedForXCP(TorneTec.Hbc.Data.IObjectBase ECUFrame, BusDataStructure torneTecNodeData, IKMatrixData kMatrixData)
      {
         // The && short-circuits, so the frame's content type is read only when an XCP master is
         // defined.
         return IsXCPMasterDefined(torneTecNodeData) && IsXCPContentType(ECUFrame, kMatrixData);
      }

      /// <summary>
      /// Reads the frame content type from the kMatrixData field rather than from a parameter. It
      /// returns true for both the dynamic-part and static-part XCP content types.
      /// </summary>
      private bool IsFrameContentTypeXCP(TorneTec.Hbc.Data.IObjectBase ECUFrame)
      {
         IKMatrixFrameData ecuFrameData = kMatrixData.Entities.Frame.Data;
         FlexRayMM.FlexRayDataModel.Interfaces.EFrameContentType frameContentType = ecuFrameData.FrameContentType.GetValue(ECUFrame).Value;
         return frameContentType == FlexRayMM.FlexRayDataModel.Interfaces.EFrameContentType.XCPOnDynamicPart ||
                frameContentType == FlexRayMM.FlexRayDataModel.Interfaces.EFrameContentType.XCPOnStaticPart;
      }

      /// <summary>
      /// Requires a HILCluster element to exist, because GetdSPACENodeCluster returns null when
      /// none is found and this line then dereferences that result.
      /// </summary>
      private Boolean IsXCPMasterSet()
      {
         return GetdSPACENodeCluster().GetParameter("XCPMasterNodeId").Value != null;
      }

      /// <summary>
      /// Returns the HIL cluster and caches it in torneTecNodeCluster. The cached element is used
      /// only while m_torneTecNodeData still contains its id. Otherwise the first HILCluster
      /// element found becomes the new cache entry.
      /// </summary>
      BusElementSuperUser GetdSPACENodeCluster()
      {
         // Checking ContainsElement keeps a cached cluster from being returned after it has left
         // the current structure, for example when m_torneTecNodeData has been replaced.
         if (torneTecNodeCluster != null && m_torneTecNodeData.ContainsElement(torneTecNodeCluster.Id))
         {
            return m_torneTecNodeData.GetElement(torneTecNodeCluster.Id);
         }
         IList<BusElementSuperUser> returnValue = m_torneTecNodeData.GetElements(BusElementType.HILCluster);
         // When GetElements returns null or an empty list, the cache is left unchanged and null is
         // returned.
         if (returnValue != null && returnValue.Count > 0)
         {
            torneTecNodeCluster = returnValue[0];
            return torneTecNodeCluster;
         }
         return null;
      }

      /// <summary>
      /// Builds the initial HIL tree in this order: a cluster under the root, version parameters,
      /// default slot safety factors, a node under the cluster, project settings, copied cluster
      /// parameters, and channels under the cluster. It then derives missing parameters and decides
      /// whether the cluster has one or two channels. Its kMatrixData parameter shadows the field
      /// of the same name, while CopyClusterParameters and the helpers read the field, so both
      /// should hold the same data.
      /// </summary>
      private void CreatedSPACENodeGerm(ref BusDataStructure torneTecNode, IKMatrixData kMatrixData)
      {
         System.Version flexRayConfigurationManagerAssemblyVersion = new System.Version(1, 9, 0, 1);

         BusElementSuperUser dataModel;
         BusElementSuperUser cluster;
         BusElementSuperUser HILNode;

         dataModel = torneTecNode.GetRootElement();
         IKMatrixRootRelations kmdRootRelations = kMatrixData.Entities.Root.Relations;
         IKMatrixClusterRelations kmdClusterRelations = kMatrixData.Entities.Cluster.Relations;
         // First() throws InvalidOperationException when the K-Matrix root has no top node. The
         // same holds for the cluster lookups below when the root has no cluster.
         var rootFromKMatrixData = kMatrixData.Entities.Root.TopNodes.First();
         // The K-Matrix element Id property supplies the ids of the HIL channels, so each HIL
         // channel shares its id with its K-Matrix channel.
         var elementIdSource = kMatrixData.Entities.Element.Data.Id;

         cluster = torneTecNode.CreateElement(Guid.NewGuid().ToString(), BusElementType.HILCluster);
         // This ShortName lasts only until CopyClusterParameters runs below, because that method
         // overwrites ShortName with the K-Matrix cluster's value, null included.
         cluster.GetParameter("ShortName").Value = "torneTecCluster";

         torneTecNode.ConnectElements(dataModel.Id, cluster.Id);

         // The version values are stored as System.Version objects on the root element.
         dataModel.GetParameter("DataManagerAssemblyVersion").Value = new System.Version(1,10,0,1);
         dataModel.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = flexRayConfigurationManagerAssemblyVersion;

         // The slot safety factors and project settings are written to m_torneTecNodeData, not to
         // the torneTecNode parameter, so both must refer to the same structure for the defaults
         // to land in the new model.
         SetDefaultSlotSafetyMarginsFactor();

         // The node is created with a new GUID id and attached under the cluster, not under the
         // root.
         HILNode = torneTecNode.CreateElement(Guid.NewGuid().ToString(), BusElementType.HILNode);
         HILNode.GetParameter("ShortName").Value = "torneTecNode";
         torneTecNode.ConnectElements(cluster.Id, HILNode.Id);
         //Make/Create Default Elements in the Tree if not exist

         CreateProjectSettingsElement();
         // Only the first cluster under the first K-Matrix root is migrated. Any further clusters
         // are ignored.
         var ECUCluster = kmdRootRelations.IsParentOfKMatrixCluster.Children(rootFromKMatrixData).First();

         // Set the cluster Data for this
         CopyClusterParameters(ref cluster, ECUCluster);

         // Create the channels to the cluster
         BusElementSuperUser HILChannel;
         foreach (var ecuChannel in kmdClusterRelations.IsParentOfKMatrixChannel.Children(ECUCluster))
         {
            // A channel whose id is already present in the structure is reused rather than created
            // again. ConnectElements still runs for it.
            if (!torneTecNode.ContainsElement(elementIdSource.GetValue(ecuChannel)))
            {
               HILChannel = torneTecNode.CreateElement(elementIdSource.GetValue(ecuChannel), BusElementType.HILChannel);
            }
            else
            {
               HILChannel = torneTecNode.GetElement(elementIdSource.GetValue(ecuChannel));
            }
            // Set the cluster Data for this Channel!!!
            CopyClusterParameters(ref cluster, ECUCluster);
            torneTecNode.ConnectElements(cluster.Id, HILChannel.Id);
         }

         // Calculate all missing cluster parameters
         CalculateMissingParameters(cluster);

         // Determine Single Channel Cluster/Dual Channel Cluster
         ECUCluster = kmdRootRelations.IsParentOfKMatrixCluster.Children(rootFromKMatrixData).First();
         // More than one K-Matrix channel makes the cluster dual channel. One channel, or none,
         // leaves IsDualChannelCluster false.
         if (kmdClusterRelations.IsParentOfKMatrixChannel.Children(ECUCluster).Count() > 1)
         {
            IsDualChannelCluster = true;
         }
         else
         {
            IsDualChannelCluster = false;
         }
      }
      /// <summary>
      /// Copies each K-Matrix cluster value to the HIL parameter of the same name exactly as
      /// GetValue returns it. Nulls and raw values are not converted. Values are read through the
      /// kMatrixData field.
      /// </summary>
      private void CopyClusterParameters(ref BusElementSuperUser HILCluster, TorneTec.Hbc.Data.IObjectBase ECUCluster)
      {
         IKMatrixClusterData ecuClusterData = kMatrixData.Entities.Cluster.Data;

         HILCluster.GetParameter("BitCountingPolicy").Value = ecuClusterData.BitCountingPolicy.GetValue(ECUCluster);
         // The casts to IKMatrixAbstractNamedElementData and IKMatrixElementData reach the
         // description, long name, FibexId and ShortName properties, which are read through those
         // interfaces rather than from ecuClusterData's own members.
         HILCluster.GetParameter("DescriptionDe").Value = ((IKMatrixAbstractNamedElementData)ecuClusterData).DescriptionDe.GetValue(ECUCluster);
         HILCluster.GetParameter("DescriptionEn").Value = ((IKMatrixAbstractNamedElementData)ecuClusterData).DescriptionEn.GetValue(ECUCluster);
         HILCluster.GetParameter("DynamicPartLength").Value = ecuClusterData.DynamicPartLength.GetValue(ECUCluster);
         HILCluster.GetParameter("FibexId").Value = ((IKMatrixElementData)ecuClusterData).FibexId.GetValue(ECUCluster);
         HILCluster.GetParameter("gColdStartAttempts").Value = ecuClusterData.GColdStartAttempts.GetValue(ECUCluster);
         HILCluster.GetParameter("gListenNoise").Value = ecuClusterData.GListenNoise.GetValue(ECUCluster);
         HILCluster.GetParameter("gMacroInitialOffset").Value = ecuClusterData.GMacroInitialOffset.GetValue(ECUCluster);
         HILCluster.GetParameter("gMacroPerCycle").Value = ecuClusterData.GMacroPerCycle.GetValue(ECUCluster);
         HILCluster.GetParameter("gMaxPayloadLengthDynamic").Value = ecuClusterData.GMaxPayloadLengthDynamic.GetValue(ECUCluster);
         HILCluster.GetParameter("gMaxWithoutClockCorrectionFatal").Value = ecuClusterData.GMaxWithoutClockCorrectionFatal.GetValue(ECUCluster);
         HILCluster.GetParameter("gMaxWithoutClockCorrectionPassive").Value = ecuClusterData.GMaxWithoutClockCorrectionPassive.GetValue(ECUCluster);
         HILCluster.GetParameter("gNetworkManagementVectorLength").Value = ecuClusterData.GNetworkManagementVectorLength.GetValue(ECUCluster);
         HILCluster.GetParameter("gNumberOfMinislots").Value = ecuClusterData.GNumberOfMinislots.GetValue(ECUCluster);
         HILCluster.GetParameter("gNumberOfStaticSlots").Value = ecuClusterData.GNumberOfStaticSlots.GetValue(ECUCluster);
         HILCluster.GetParameter("gOffsetCorrectionStart").Value = ecuClusterData.GOffsetCorrectionStart.GetValue(ECUCluster);
         HILCluster.GetParameter("gPayloadLengthStatic").Value = ecuClusterData.GPayloadLengthStatic.GetValue(ECUCluster);
         HILCluster.GetParameter("gSyncNodeMax").Value = ecuClusterData.GSyncNodeMax.GetValue(ECUCluster);
         HILCluster.GetParameter("gdActionPointOffset").Value = ecuClusterData.GdActionPointOffset.GetValue(ECUCluster);
         HILCluster.GetParameter("gdBit").Value = ecuClusterData.GdBit.GetValue(ECUCluster);
         HILCluster.GetParameter("gdCASRxLowMax").Value = ecuClusterData.GdCASRxLowMax.GetValue(ECUCluster);
         HILCluster.GetParameter("gdCycle").Value = ecuClusterData.GdCycle.GetValue(ECUCluster);
         HILCluster.GetParameter("gdDynamicSlotIdlePhase").Value = ecuClusterData.GdDynamicSlotIdlePhase.GetValue(ECUCluster);
         HILCluster.GetParameter("gdMacrotick").Value = ecuClusterData.GdMacrotick.GetValue(ECUCluster);
         HILCluster.GetParameter("gdMinislot").Value = ecuClusterData.GdMinislot.GetValue(ECUCluster);
         HILCluster.GetParameter("gdMinislotActionPointOffset").Value = ecuClusterData.GdMinislotActionPointOffset.GetValue(ECUCluster);
         HILCluster.GetParameter("gdNIT").Value = ecuClusterData.GdNIT.GetValue(ECUCluster);
         HILCluster.GetParameter("gdSampleClockPeriod").Value = ecuClusterData.GdSampleClockPeriod.GetValue(ECUCluster);
         HILCluster.GetParameter("gdStaticSlot").Value = ecuClusterData.GdStaticSlot.GetValue(ECUCluster);
         HILCluster.GetParameter("gdSymbolWindow").Value = ecuClusterData.GdSymbolWindow.GetValue(ECUCluster);
         HILCluster.GetParameter("gdTSSTransmitter").Value = ecuClusterData.GdTSSTransmitter.GetValue(ECUCluster);
         HILCluster.GetParameter("gdWakeupSymbolRxIdle").Value = ecuClusterData.GdWakeupSymbolRxIdle.GetValue(ECUCluster);
         HILCluster.GetParameter("gdWakeupSymbolRxLow").Value = ecuClusterData.GdWakeupSymbolRxLow.GetValue(ECUCluster);
         HILCluster.GetParameter("gdWakeupSymbolRxWindow").Value = ecuClusterData.GdWakeupSymbolRxWindow.GetValue(ECUCluster);
         HILCluster.GetParameter("gdWakeupSymbolTxIdle").Value = ecuClusterData.GdWakeupSymbolTxIdle.GetValue(ECUCluster);
         HILCluster.GetParameter("gdWakeupSymbolTxLow").Value = ecuClusterData.GdWakeupSymbolTxLow.GetValue(ECUCluster);
         HILCluster.GetParameter("LongNameDe").Value = ((IKMatrixAbstractNamedElementData)ecuClusterData).LongNameDe.GetValue(ECUCluster);
         HILCluster.GetParameter("LongNameEn").Value = ((IKMatrixAbstractNamedElementData)ecuClusterData).LongNameEn.GetValue(ECUCluster);
         HILCluster.GetParameter("NumberOfCycles").Value = ecuClusterData.NumberOfCycles.GetValue(ECUCluster);
         HILCluster.GetParameter("NumberOfDynamicCycles").Value = ecuClusterData.NumberOfDynamicCycles.GetValue(ECUCluster);
         HILCluster.GetParameter("NumberOfStaticCycles").Value = ecuClusterData.NumberOfStaticCycles.GetValue(ECUCluster);
         HILCluster.GetParameter("Physical").Value = ecuClusterData.Physical.GetValue(ECUCluster);
         HILCluster.GetParameter("PhysicalLayer").Value = ecuClusterData.PhysicalLayer.GetValue(ECUCluster);
         HILCluster.GetParameter("PhysicalVersion").Value = ecuClusterData.PhysicalVersion.GetValue(ECUCluster);
         HILCluster.GetParameter("ShortName").Value = ((IKMatrixElementData)ecuClusterData).ShortName.GetValue(ECUCluster);
         HILCluster.GetParameter("SingleChannelCRCSelection").Value = ecuClusterData.SingleChannelCRCSelection.GetValue(ECUCluster);
         HILCluster.GetParameter("Speed").Value = ecuClusterData.Speed.GetValue(ECUCluster);
         HILCluster.GetParameter("StaticPartLength").Value = ecuClusterData.StaticPartLength.GetValue(ECUCluster);
      }

      /// <summary>
      /// Derives the value range of a signal from its data type and coded bit length. Signed types
      /// use -2^(n-1) to 2^(n-1)-1 and unsigned types use 0 to 2^n-1. A bit length at or above the
      /// type's width falls back to the type's full range.
      /// </summary>
      private static void DeduceMinMaxValues(torneTec.FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes dataType, uint codedBitLength,
         out Object MinValue, out Object MaxValue)
      {
         // Data types not listed in the switch keep both outputs at 0, boxed as int.
         MinValue = 0;
         MaxValue = 0;
         switch (dataType)
         {
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.Float:
               MaxValue = float.MaxValue;
               MinValue = float.MinValue;
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.Double:
               MaxValue = double.MaxValue;
               MinValue = double.MinValue;
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.Int8:
               // Example: Int8 with codedBitLength 4 gives Math.Pow(2, 3) = 8, so MaxValue is 8 -
               // 1 = 7 and MinValue is 8 * -1 = -8.
               if (codedBitLength < 8)
               {
                  // sbyte arithmetic promotes to int, so in this branch both outputs are boxed as
                  // int, while the full-width branch below boxes sbyte values. Int16 behaves the
                  // same way.
                  MaxValue = Convert.ToSByte((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) - 1;
                  // A codedBitLength of 0 makes the uint subtraction wrap to a huge exponent.
                  // Math.Pow then returns infinity and the Convert call throws OverflowException.
                  // This applies to every signed branch.
                  MinValue = Convert.ToSByte((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) * -1;
               }
               else
               {
                  MaxValue = (sbyte)(127);
                  MinValue = (sbyte)(-128);
               }
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.Int16:
               if (codedBitLength < 16)
               {
                  MaxValue = Convert.ToInt16((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) - 1;
                  MinValue = Convert.ToInt16((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) * -1;
               }
               else
               {
                  MaxValue = (Int16)(32767);
                  MinValue = (Int16)(-32768);
               }
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.Int32:
               if (codedBitLength < 32)
               {
                  // Int32 arithmetic stays int, so both branches box int. The Int64 branch boxes
                  // long in both cases.
                  MaxValue = Convert.ToInt32((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) - 1;
                  MinValue = Convert.ToInt32((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) * -1;
               }
               else
               {
                  MaxValue = Int32.MaxValue;
                  MinValue = Int32.MinValue;
               }
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.Int64:
               if (codedBitLength < 64)
               {
                  MaxValue = Convert.ToInt64((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) - 1;
                  MinValue = Convert.ToInt64((Math.Pow(2, (double)(codedBitLength - 1))), formatProvider) * -1;
               }
               else
               {
                  MaxValue = Int64.MaxValue;
                  MinValue = Int64.MinValue;
               }
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.UInt8:
               if (codedBitLength < 8)
               {
                  // Example: UInt8 with codedBitLength 4 gives 2^4 - 1 = 15, boxed as int through
                  // byte promotion. A codedBitLength of 0 gives 2^0 - 1 = 0.
                  MaxValue = Convert.ToByte((Math.Pow(2, (double)codedBitLength)), formatProvider) - 1;
               }
               else
               {
                  MaxValue = (byte)255;
               }
               MinValue = (byte)0;
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.UInt16:
               if (codedBitLength < 16)
               {
                  MaxValue = Convert.ToUInt16((Math.Pow(2, (double)codedBitLength)), formatProvider) - 1;
               }
               else
               {
                  MaxValue = (UInt16)65535;
               }
               MinValue = (UInt16)0;
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.UInt32:
               if (codedBitLength < 32)
               {
                  // Subtracting the literal 1 keeps the uint type here, and the UInt64 branch
                  // below keeps ulong.
                  MaxValue = Convert.ToUInt32((Math.Pow(2, (double)codedBitLength)), formatProvider) - 1;
               }
               else
               {
                  MaxValue = UInt32.MaxValue;
               }
               MinValue = (UInt32)0;
               break;
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.UInt64:
            // Boolean and String share the UInt64 rule. For example, a 1-bit Boolean gets the
            // range 0 to 1, and a String of 64 bits or more gets the full ulong range.
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.Boolean:
            case FlexRayMM.FlexRayDataModel.Interfaces.EDataTypes.String:
               if (codedBitLength < 64)
               {
                  MaxValue = Convert.ToUInt64((Math.Pow(2, (double)codedBitLength)), formatProvider) - 1;
               }
               else
               {
                  MaxValue = UInt64.MaxValue;
               }
               MinValue = (UInt64)0;
               break;
         }
      }

      /// <summary>
      /// Writes the default TX and RX slot safety margin factors to the root of m_torneTecNodeData.
      /// Any values already there are overwritten.
      /// </summary>
      public void SetDefaultSlotSafetyMarginsFactor()
      {
         BusElementSuperUser dataModel = m_torneTecNodeData.GetRootElement();
         dataModel.GetParameter("TXSlotSafetyMarginFactor").Value = 1.5d;
         dataModel.GetParameter("RXSlotSafetyMarginFactor").Value = 0.5d;
      }

      /// <summary>
      /// Attaches a ProjectSettings element under the root of m_torneTecNodeData. The CRC data
      /// structure is created only when none exists.
      /// </summary>
      internal void CreateProjectSettingsElement()
      {
         BusElementSuperUser projectSettings;
         BusElementSuperUser crcDataStructure;
         BusElementSuperUser dataModel = m_torneTecNodeData.GetRootElement();
         // A new GUID is used on every call, so calling this twice yields two ProjectSettings
         // elements under the root.
         projectSettings = m_torneTecNodeData.CreateElement(Guid.NewGuid().ToString(), BusElementType.ProjectSettings);
         projectSettings.GetParameter("ShortName").Value = "ProjectSettings";
         m_torneTecNodeData.ConnectElements(dataModel.Id, projectSettings.Id);

         // The CRC data structure has the fixed id "CRCDataStructure". When it already exists, it
         // is neither created again nor connected to the new ProjectSettings.
         if (!m_torneTecNodeData.ContainsElement("CRCDataStructure"))
         {
            crcDataStructure = m_torneTecNodeData.CreateElement("CRCDataStructure", BusElementType.CRCDataStructure);
            m_torneTecNodeData.ConnectElements(projectSettings.Id, crcDataStructure.Id);
         }
      }

      /// <summary>
      /// Calculate the missing cluster parameters
      /// </summary>
      /// <param name="cluster">target cluster</param>
      void CalculateMissingParameters(BusElementSuperUser cluster)
      {
         // Only gdBit is derived, as the reciprocal of Speed. Example: a Speed value of 10,000,000
         // gives gdBit = 1 / 10,000,000 = 1E-07.
         if (cluster.GetParameter("gdBit").Value == null)
         {
            // Unboxing with (Double) requires Speed to hold a boxed double. A null Speed throws
            // NullReferenceException, and another boxed type throws InvalidCastException.
            cluster.GetParameter("gdBit").Value = (Double)(1 / (Double)cluster.GetParameter("Speed").Value);
         }
      }

      internal void UpdateIgnoreUpdateBitProperty()
      {
         BusElement frame;
         // Every HILPDU starts with IgnoreUpdateBit false when it has an update bit, and with no
         // value when it has none.
         foreach (BusElementSuperUser pDU in m_torneTecNodeData.GetElements(BusElementType.HILPDU))
         {
            // The as cast yields null for an element that does not implement BusElement, and that
            // null is passed on as is.
            frame = pDU as BusElement;
            SetIgnoreUpdateBitParameter(frame, false);
         }
      }

      /// <summary>
      /// Sets the ignore update bit parameter
      /// </summary>
      /// <param name="HILFrame">The HIL frame.</param>
      /// <param name="IgnoreUpdateBit">if set to <c>true</c> [ignore update bit].</param>
      public void SetIgnoreUpdateBitParameter(BusElement HILFrame, bool IgnoreUpdateBit)
      {
         if (HasPDUAnUpdateBit(HILFrame))
         {
            HILFrame.GetParameter("IgnoreUpdateBit").Configurable = true;
            HILFrame.GetParameter("IgnoreUpdateBit").Value = IgnoreUpdateBit;
         }
         else
         {
            HILFrame.GetParameter("IgnoreUpdateBit").Configurable = false;
            HILFrame.GetParameter("IgnoreUpdateBit").Value = null;
         }
      }

      /// <summary>
      /// Looks up the K-Matrix frame stored in the HIL element's ECUFrameRef parameter. It returns
      /// true as soon as any absolutely scheduled timing under that frame has an update bit
      /// position of 0 or more.
      /// </summary>
      private bool HasPDUAnUpdateBit(BusElement HILFrame)
      {
         IKMatrixAbsolutelyScheduledTimingData ecuABSScheduledTimingData = kMatrixData.Entities.AbsolutelyScheduledTiming.Data;
         IKMatrixFrameRelations ecuFrameRelations = kMatrixData.Entities.Frame.Relations;
         IKMatrixSignalInstanceRelations ecuSignalInstanceRelations = kMatrixData.Entities.SignalInstance.Relations;

         bool hasUpdateBit = false;
         // ECUFrameRef must hold a TorneTec.Hbc.Data.IObjectBase. Any other non-null object makes
         // this cast throw InvalidCastException.
         TorneTec.Hbc.Data.IObjectBase ecuFrame = (TorneTec.Hbc.Data.IObjectBase)HILFrame.GetParameter("ECUFrameRef").Value;
         foreach (TorneTec.Hbc.Data.IObjectBase ecuFMA in ecuFrameRelations.IsParentOfKMatrixAbsolutelyScheduledTiming.Children(ecuFrame))
         {
            int updateBitIndex = -1;
            // A missing position keeps updateBitIndex at -1, so it counts the same as a negative
            // position.
            if (ecuABSScheduledTimingData.PDUUpdateBitPosition.GetValue(ecuFMA) != null)
            {
               updateBitIndex = ecuABSScheduledTimingData.PDUUpdateBitPosition.GetValue(ecuFMA).Value;
            }
            // Position 0 is a valid update bit, which is why the test is > -1 rather than > 0. The
            // loop stops at the first timing that has one.
            if (updateBitIndex > -1)
            {
               hasUpdateBit = true;
               break;
            }
         }
         return hasUpdateBit;
      }

      internal void UpdateAliveCounterProperty()
      {
         // Visits every HILOutPort element of m_torneTecNodeData in the order GetElements returns
         // them.
         foreach (BusElementSuperUser hilOutPort in m_torneTecNodeData.GetElements(BusElementType.HILOutPort))
         {
            // Each out port is handed on by id for alive counter configuration.
            ConfigureAliveCounterProperty(hilOutPort.Id);
         }
      }
   }
}
