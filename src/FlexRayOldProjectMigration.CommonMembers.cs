/*
 * Provides shared helpers for the FlexRay project migration. One helper checks whether an LPDU is
 * used for XCP, based on the HIL cluster's XCPMasterNodeId and the LPDU's frame content type. The
 * other helpers lazily enumerate the K-matrix ECUs and the TORNETEC node's frames. Because they
 * are iterators, they read kMatrixData and TORNETECNode again on every enumeration rather than
 * caching a result. The two frame properties yield the same frames in opposite order.
 */
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Fixed culture, so anything formatted or parsed with it does not depend on the machine's
        /// current culture.
        /// </summary>
        private static readonly IFormatProvider formatProvider = CultureInfo.GetCultureInfo("en-US");

        /// <summary>
        /// These are mutable public statics, so a change made anywhere affects every instance in
        /// the process.
        /// </summary>
        public static int FreeSpaceBeforeDynamicPartEnd = 10;
        public static int FreeSpaceBeforeGST = 10;

        /// <summary>
        /// True only when an XCP master node id is set and the LPDU's frame is an XCP frame; otherwise
        /// false.
        /// </summary>
        private bool IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(IObjectBase ECULPDU)
        {
            bool result = false;
            var frameContentTypeData = kMatrixData.Entities.LPDU.Data.FrameContentType;
            var isParentOfKMatrixFrameRelation = kMatrixData.Entities.LPDU.Relations.IsParentOfKMatrixFrame;

            // Reads only the first cluster element; an empty cluster list throws here, and any non-null
            // XCPMasterNodeId counts as configured.
            if (m_torneTecNodeData.GetElements(EElementType.HILCluster)[0].GetParameter("XCPMasterNodeId").Value != null)
            {
                // Only the LPDU's first frame child is checked. An LPDU with no frame child throws
                // from First(), but only when XCPMasterNodeId is set.
                if (frameContentTypeData.GetValue(isParentOfKMatrixFrameRelation.Children(ECULPDU).First()).Value == EFrameContentType.XCPFrame)
                {
                    result = true;
                }
            }
            return result;
        }

        private IEnumerable<IObjectBase> AllChildKMatrixECU
        {
            get
            {
                // Yields ECUs grouped by cluster top node, in top-node order. An ECU that is a
                // child of two top nodes is yielded twice.
                IList<IObjectBase> allTopNodes = kMatrixData.Entities.Cluster.TopNodes.ToList();

                if (allTopNodes != null)
                {
                    foreach (IObjectBase topNode in allTopNodes)
                    {
                        IKMatrixClusterRelations clusterRelations = kMatrixData.Entities.Cluster.Relations;
                        IList<IObjectBase> allECUObjectBase = clusterRelations.IsParentOfKMatrixECU.Children(topNode).ToList();

                        if (allECUObjectBase != null)
                        {
                            foreach (IObjectBase ECUObjectBase in allECUObjectBase)
                            {
                                yield return ECUObjectBase;
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<IElement> AllTORNETECNodeTxAndRxFrames
        {
            get
            {
                // A null node gives an empty sequence instead of throwing. Tx frames come before
                // Rx frames.
                if (TORNETECNode != null)
                {
                    foreach (EElementType frameType in new EElementType[] { EElementType.ET_TX_FRAME, EElementType.ET_RX_FRAME })
                    {
                        foreach (IElement frame in TORNETECNode.GetChildren(frameType))
                        {
                            yield return frame;
                        }
                    }
                }
            }
        }

        private IEnumerable<IElement> AllTORNETECNodeRxAndTxFrames
        {
            get
            {
                // The node is read once per enumeration, so both loops walk the same node. Rx
                // frames come before Tx frames.
                IElement tornetecNode = TORNETECNode;
                EElementType[] frameTypes = new EElementType[] { EElementType.ET_RX_FRAME, EElementType.ET_TX_FRAME };

                if (tornetecNode != null)
                {
                    foreach (EElementType frameType in frameTypes)
                    {
                        foreach (IElement frame in tornetecNode.GetChildren(frameType))
                        {
                            yield return frame;
                        }
                    }
                }
            }
        }
    }
}
