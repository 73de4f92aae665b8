using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// FlexRay related aspects of project migration (.NET part).
    /// Only migration of FlexRay aspects, no generic migration.
    /// </summary>
    /// <remarks>This class is not meant to be a generic migration class for
    /// something like an "update all core FlexRay parameters"
    /// because those need to be backward compatible. If for new
    /// nodes you need the default setting to differ from existing
    /// nodes you need to use these migration functions.</remarks>
    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Performs many validation steps for integrity of a reference
        /// to possibly an IAdhocConfiguration element
        /// </summary>
        /// <remarks>
        /// This method is a helper method for checking the integrity of a reference.
        /// It's <b>no</b> self-contained implementation because if at any point some checks is false
        /// this method will return false and never check the further step(s).
        /// </remarks>
        internal bool IsReferencedECUElementOk(IElement Reference, EElementType ReferencedType)
        {
            // Starts true and is only cleared; both checks are simple enough that no early return
            // is needed.
            bool result = true;
            if (null == Reference)
            {
                // General integrity problem (reference was not created ever)
                // This is a serious error!
                result = false;
            }
            else
            {
                // A reference to an element of a different type counts as broken even though it
                // exists.
                if (ReferencedType != Reference.Type)
                {
                    // General integrity problem (type doesn't match)
                    // This is a serious error!
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Performs value checks depending on its value types
        /// </summary>
        /// <param name="value">the V1.2 parameter value (given as string)</param>
        /// <param name="dataType">the datatype of the signal value</param>
        /// <param name="codedBitLength">the final value to be check to fit in bit position range</param>
        /// <returns>the checked value</returns>
        private object CheckValueCorrectness(string value, EDataTypes dataType, uint codedBitLength)
        {
            // Parse outcome for the selected data type; only used to decide whether
            // actualInitValue is set, because the caller receives null on any failure.
            bool result;
            // Stays null unless parsing and the bit-range check both succeed, so null is the
            // single failure signal of this method.
            object actualInitValue = null;
            switch (dataType)
            {
                case EDataTypes.SingleFloat:
                    {
                        float floatValue;
                        result = float.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out floatValue);
                        // A single float only fits into exactly 32 coded bits; any other length
                        // rejects the value even if it parses.
                        if (codedBitLength != 32)
                        {
                            result = false;
                        }

                        if (result)
                        {
                            actualInitValue = floatValue;
                        }

                    }
                    break;
                case EDataTypes.Double:
                    {
                        double doubleValue;
                        result = double.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider,  out doubleValue);
                        // A double only fits into exactly 64 coded bits; any other length rejects
                        // the value even if it parses.
                        if (codedBitLength != 64)
                        {
                            result = false;
                        }

                        if (result)
                        {
                            actualInitValue = doubleValue;
                        }

                    }
                    break;
                case EDataTypes.Int16:
                    {
                        short signedValue = new short();
                        // NumberStyles.Float also lets "1.0" or "1e2" through, as long as the
                        // parsed number is integral and within the short range; a fractional value
                        // fails TryParse.
                        result = short.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out signedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 16 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // The mask covers the magnitude bits of a signed value with
                            // codedBitLength bits, leaving out the sign bit. Example: 8 bits gives
                            // 2^7 - 1 = 127, so the accepted range is -128..127.
                            ushort mask = Convert.ToUInt16(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);
                            if (signedValue >= 0)
                            {
                                // A non-negative value fits only if masking changes nothing.
                                // Example with 8 bits: 100 & 127 = 100 passes, while 200 & 127 =
                                // 72 fails.
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal(signedValue & mask, formatProvider))
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                // A negative value fits only if it equals its low bits
                                // sign-extended by OR-ing ~mask. Example with 4 bits (mask 7): -5
                                // & 7 = 3, 3 | ~7 = -5 passes; -9 & 7 = 7, 7 | ~7 = -1 fails.
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal((signedValue & mask) | (~mask), formatProvider))
                                {
                                    result = false;
                                }
                            }
                        }
                        if (result)
                        {
                            actualInitValue = signedValue;
                        }

                    }
                    break;
                case EDataTypes.Int32:
                    {
                        int signedValue = new int();
                        result = int.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out signedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 32 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // Same signed mask as for Int16, now 32 bits wide; 32 bits gives 2^31
                            // - 1, which a double still represents exactly.
                            uint mask = Convert.ToUInt32(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);
                            if (signedValue >= 0)
                            {
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal(signedValue & mask, formatProvider))
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                // The mask is cast to int so the sign-extension works in signed
                                // arithmetic. Example with 16 bits: -32768 passes, -32769 fails.
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal((signedValue & (int)mask) | (~(int)mask), formatProvider))
                                {
                                    result = false;
                                }
                            }
                        }
                        if (result)
                        {
                            actualInitValue = signedValue;
                        }

                    }
                    break;
                case EDataTypes.Int64:
                    {
                        long signedValue = 0;
                        result = long.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out signedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 64 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // Built bit by bit instead of with Math.Pow, since a double cannot
                            // represent 2^63 - 1 exactly and the conversion would be off.
                            ulong mask = 0;
                            // Set the low bits
                            for (long i = 0; i < codedBitLength - 1; i++)
                            {
                                mask |= ((ulong)1) << (int)i;
                            }
                            if (signedValue >= 0)
                            {
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal(signedValue & (long)mask, formatProvider))
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                // Sign-extension check as for the other signed types, done in
                                // 64-bit arithmetic.
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal((signedValue & (long)mask) | (~(long)mask), formatProvider))
                                {
                                    result = false;
                                }
                            }
                        }
                        if (result)
                        {
                            actualInitValue = signedValue;
                        }

                    }
                    break;
                case EDataTypes.Int8:
                    {
                        sbyte signedValue = new sbyte();
                        result = sbyte.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out signedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 8 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // Signed 8-bit mask; the byte holds at most 2^7 - 1 = 127 for the
                            // 8-bit maximum.
                            byte mask = Convert.ToByte(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);
                            if (signedValue >= 0)
                            {
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal(signedValue & (sbyte)mask, formatProvider))
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                // ~mask is computed in int here; the comparison still sign-extends
                                // correctly. Example with 3 bits (mask 3): -4 & 3 = 0, 0 | ~3 = -4
                                // passes.
                                if (Convert.ToDecimal(signedValue) != Convert.ToDecimal((signedValue & (sbyte)mask) | (~mask), formatProvider))
                                {
                                    result = false;
                                }
                            }
                        }
                        if (result)
                        {
                            actualInitValue = signedValue;
                        }

                        break;
                    }
                case EDataTypes.UInt16:
                    {
                        ushort unsignedValue = new ushort();
                        result = ushort.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out unsignedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 16 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // Unsigned values use all codedBitLength bits, so the mask is 2^n - 1.
                            // Example: 10 bits gives 1023, so 1000 passes and 1024 fails. A full
                            // 16 bits gives 65535, which still fits into ushort.
                            ushort mask = Convert.ToUInt16(Math.Pow(2, codedBitLength) - 1, formatProvider);
                            // Masking leaves the value unchanged only when no bit above the coded
                            // length is set.
                            if (Convert.ToDecimal(unsignedValue) != Convert.ToDecimal(unsignedValue & mask, formatProvider))
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            actualInitValue = unsignedValue;
                        }

                    }
                    break;
                case EDataTypes.UInt32:
                    {
                        uint unsignedValue = 0;
                        result = uint.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out unsignedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 32 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // Unsigned 32-bit mask; 2^32 - 1 is still exact as a double and fits
                            // into uint.
                            uint mask = Convert.ToUInt32(Math.Pow(2, codedBitLength) - 1, formatProvider);
                            if (Convert.ToDecimal(unsignedValue) != Convert.ToDecimal(unsignedValue & mask, formatProvider))
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            actualInitValue = unsignedValue;
                        }

                    }
                    break;
                case EDataTypes.UInt64:
                    {
                        ulong unsignedValue = 0;
                        result = ulong.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out unsignedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 64 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // Built by shifting, because Math.Pow(2, 64) - 1 cannot be converted
                            // into ulong. With 64 bits the loop shifts up to bit 63 and gives all
                            // ones.
                            ulong mask = 0;
                            // Set the low bits
                            for (int i = 0; i < codedBitLength; i++)
                            {
                                mask |= ((ulong)1) << i;
                            }
                            if (Convert.ToDecimal(unsignedValue) != Convert.ToDecimal(unsignedValue & mask, formatProvider))
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            actualInitValue = unsignedValue;
                        }

                    }
                    break;
                case EDataTypes.UInt8:
                    {
                        byte unsignedValue = 0;
                        result = byte.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out unsignedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 8 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            // Unsigned 8-bit mask; 8 bits gives 255, the largest byte value.
                            byte mask = Convert.ToByte(Math.Pow(2, codedBitLength) - 1, formatProvider);
                            if (Convert.ToDecimal(unsignedValue) != Convert.ToDecimal(unsignedValue & mask, formatProvider))
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            actualInitValue = unsignedValue;
                        }

                    }
                    break;
                case EDataTypes.SingleFloat2Pack:
                    {
                        // Packed float values are checked as raw unsigned bit patterns, not as
                        // float numbers, with the same mask check as UInt64.
                        ulong unsignedValue = 0;
                        result = ulong.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out unsignedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 64 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            ulong mask = 0;
                            // Set the low bits
                            for (int i = 0; i < codedBitLength; i++)
                            {
                                mask |= ((ulong)1) << i;
                            }
                            if (Convert.ToDecimal(unsignedValue) != Convert.ToDecimal(unsignedValue & mask, formatProvider))
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            actualInitValue = unsignedValue;
                        }

                        break;
                    }
                case EDataTypes.SingleFloat4Pack:
                    {
                        // Same raw unsigned treatment as SingleFloat2Pack; only the coded length
                        // limits the value.
                        ulong unsignedValue = 0;
                        result = ulong.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out unsignedValue);

                        // codedBitLength is always get from the original value -> is always assumed to be consistent with dataType
                        if (codedBitLength > 64 || codedBitLength < 1)
                        {
                            result = false;
                        }

                        // Check for resolvability in the given bit range
                        if (result)
                        {
                            ulong mask = 0;
                            // Set the low bits
                            for (int i = 0; i < codedBitLength; i++)
                            {
                                mask |= ((ulong)1) << i;
                            }
                            if (Convert.ToDecimal(unsignedValue) != Convert.ToDecimal(unsignedValue & mask, formatProvider))
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            actualInitValue = unsignedValue;
                        }

                        break;
                    }
                // Data types without a case are always rejected, so the caller gets null.
                default:
                    result = false;
                    actualInitValue = null;
                    break;
            }

            return actualInitValue;
        }

        /// <summary>
        /// Checks compatibility of PDU- or frame payload length to selected CC type
        /// </summary>
        /// <param name="HILFrame">Element of type HILPDU</param>
        internal bool CheckCompatibilityOfFramePayloadLength(IElement HILFrame)
        {
            // IKMatrixLPDUData.PayLoadLengthData will only be configured if the active micro is E-Ray or CEM 171 (MPC560x)
            // so it is safe to assume that this data will be available if needed
            IKMatrixLPDUData lPDUData = kMatrixData.Entities.LPDU.Data;
            // Assumes at least one HILNode element; indexing [0] throws if there is none.
            // Only the first node's CC type is used.
            IElement hilNode = m_torneTecNodeData.GetElements(EElementType.HILNode)[0];
            ESupportedCCType activeCCType = (ESupportedCCType)hilNode.GetParameter("CCType").Value;
            bool ok = true;
            // Every LPDU parent of the HIL frame is checked against the payload limit of the
            // active CC type.
            foreach (IElement HILLPDU in HILFrame.GetParents(EElementType.HILLPDU))
            {
                TorneTec.Hbc.Data.IObjectBase ECULPDURef = (TorneTec.Hbc.Data.IObjectBase)HILLPDU.GetParameter("ECULPDURef").Value;
                // The payload length is compared against the limits in the unit in which the LPDU
                // data stores it, with no conversion.
                int PayloadLength = Convert.ToInt32(lPDUData.PayloadLength.GetValue(ECULPDURef));
                switch (activeCCType)
                {
                    // ES992 and ES995 are compared against the MFR4300Memory limit.
                    case ESupportedCCType.ES992:
                        {
                            if (PayloadLength > MFR4300Memory.MaxFramePayload)
                            {
                                ok = false;
                            }
                        }
                        break;
                    case ESupportedCCType.ES995:
                        {
                            if (PayloadLength > MFR4300Memory.MaxFramePayload)
                            {
                                ok = false;
                            }
                        }
                        break;
                    case ESupportedCCType.MFR4200:
                        {
                            if (PayloadLength > MFR4200Memory.MaxFramePayload)
                            {
                                ok = false;
                            }
                        }
                        break;
                    // MFR4300 and MFR4300XP are compared against the ERayMemory limit.
                    case ESupportedCCType.MFR4300:
                        {
                            if (PayloadLength > ERayMemory.MaxFramePayload)
                            {
                                ok = false;
                            }
                        }
                        break;
                    case ESupportedCCType.MFR4300XP:
                        {
                            if (PayloadLength > ERayMemory.MaxFramePayload)
                            {
                                ok = false;
                            }
                        }
                        break;
                    // CC types not listed here never fail this check.
                    default:
                        // No special payload length criteria
                        break;
                }
                // The first LPDU over the limit decides the result; the remaining parents are not
                // checked.
                if (!ok)
                {
                    // Exit loop in error case!
                    break;
                }
            }
            return ok;
        }

        /// <summary>
        /// Reports Signals of too big payload frame
        /// </summary>
        /// <param name="HILFrame">Element of type HILPDU</param>
        internal void ReportSignalsOfTooBigPayloadFrame(IElement HILFrame)
        {
            IElement hilNode = m_torneTecNodeData.GetElements(EElementType.HILNode)[0];
            ESupportedCCType activeCCType = (ESupportedCCType)hilNode.GetParameter("CCType").Value;
            // Only signal instances reachable through a port that is attached to a HILNode get
            // reported; any other instance is skipped.
            foreach (IElement HILSignalInstance in HILFrame.GetChildren(EElementType.HILSignalInstance))
            {
                bool found = false;
                // In-ports are searched first; out-ports are only searched when no in-port is
                // attached to a node.
                foreach (IElement HILPort in HILSignalInstance.GetParents(EElementType.HILInPort))
                {
                    if (HILPort.GetParents(EElementType.HILNode).Count > 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    foreach (IElement HILPort in HILSignalInstance.GetParents(EElementType.HILOutPort))
                    {
                        if (HILPort.GetParents(EElementType.HILNode).Count > 0)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                {
                    // Signal instance is a FlexRay HIL signal instance that is referenced by a HILInPort or HILOutPort causing payload checks to be done
                    ReportSignalInstanceOfTooBigPayloadFrame(HILSignalInstance);
                }
            }
        }

        /// <summary>
        /// Reports signal instance of too big payload frame
        /// Helper method for ReportSignalsOfTooBigPayloadFrame()
        /// </summary>
        /// <param name="HILSignalInstance">Element of type HILSignalInstance</param>
        internal void ReportSignalInstanceOfTooBigPayloadFrame(IElement HILSignalInstance)
        {
            IKMatrixSignalInstanceRelations signalInstanceRelationData = kMatrixData.Entities.SignalInstance.Relations;
            IKMatrixSignalInstanceData signalInstanceData = kMatrixData.Entities.SignalInstance.Data;
            IKMatrixSignalData signalData = kMatrixData.Entities.Signal.Data;
            IKMatrixSignalRelations signalRelationData = kMatrixData.Entities.Signal.Relations;
            IKMatrixFrameRelations frameRelationData = kMatrixData.Entities.Frame.Relations;
            IKMatrixCodingData codingData = kMatrixData.Entities.Coding.Data;
            IKMatrixAbsolutelyScheduledTimingData aSTData = kMatrixData.Entities.AbsolutelyScheduledTiming.Data;

            IElement hilNode = m_torneTecNodeData.GetElements(EElementType.HILNode)[0];
            // Assumes the signal instance has at least one HILPDU parent; only the first one names
            // the frame used for the check and the message.
            IElement HILFrame = HILSignalInstance.GetParents(EElementType.HILPDU)[0];

            ESupportedCCType activeCCType = (ESupportedCCType)hilNode.GetParameter("CCType").Value;

            TorneTec.Hbc.Data.IObjectBase ECUSignalInstanceRef = (TorneTec.Hbc.Data.IObjectBase)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value;
            // Assumes the signal instance has a K-Matrix signal and that signal has a coding;
            // First() throws on an empty relation.
            TorneTec.Hbc.Data.IObjectBase ECUSignalRef = signalInstanceRelationData.IsChildOfKMatrixSignal.Children(ECUSignalInstanceRef).First();
            TorneTec.Hbc.Data.IObjectBase ECUCodingRef = signalRelationData.IsParentOfKMatrixCoding.Children(ECUSignalRef).First();
            TorneTec.Hbc.Data.IObjectBase ECUFrameRef = (TorneTec.Hbc.Data.IObjectBase)HILFrame.GetParameter("ECUFrameRef").Value;
            bool raiseInFrameWarning = false;
            bool raiseInPduWarning = false;
            // A frame can have several absolutely scheduled timings; each gives its own PDU
            // position and update-bit position.
            foreach (TorneTec.Hbc.Data.IObjectBase timingRef in frameRelationData.IsParentOfKMatrixAbsolutelyScheduledTiming.Children(ECUFrameRef))
            {
                // Missing (null) timing values count as position 0, so they never raise a warning
                // by themselves.
                int pDUUpdateBitPosition = 0;
                int pDUPosition = 0;

                int bitPosition = Convert.ToInt32(signalInstanceData.BitPosition.GetValue(ECUSignalInstanceRef));
                int codedBitLength = Convert.ToInt32(codingData.CodedBitLength.GetValue(ECUCodingRef));
                short? pduUpdateBitPositionNullable = aSTData.PDUUpdateBitPosition.GetValue(timingRef);
                if (pduUpdateBitPositionNullable != null)
                {
                    pDUUpdateBitPosition = Convert.ToInt32(aSTData.PDUUpdateBitPosition.GetValue(timingRef), formatProvider);
                }
                ushort? pDUPositionNullable = aSTData.PDUPosition.GetValue(timingRef);
                if (pDUPositionNullable != null)
                {
                    pDUPosition = Convert.ToInt32(aSTData.PDUPosition.GetValue(timingRef), formatProvider);
                }
                // End bit of the signal inside the frame: PDU offset plus the signal's bit
                // position plus its coded length. Example: 16 + 40 + 8 = 64.
                int InFramePosition = pDUPosition + bitPosition + codedBitLength;

                switch (activeCCType)
                {
                    case ESupportedCCType.ES992:
                        {
                            // The limits are given in bytes, so they are multiplied by 8 for the
                            // bit comparison. Example: a 32-byte limit gives 256 bits.
                            if (InFramePosition > MFR4300Memory.MaxFramePayload * 8)
                            {
                                raiseInFrameWarning = true;
                            }
                            // The PDU update bit is checked against the same bit limit as the
                            // signal end position.
                            if (pDUUpdateBitPosition > MFR4300Memory.MaxFramePayload * 8)
                            {
                                raiseInPduWarning = true;
                            }
                        }
                        break;
                    case ESupportedCCType.ES995:
                        {
                            if (InFramePosition > MFR4300Memory.MaxFramePayload * 8)
                            {
                                raiseInFrameWarning = true;
                            }
                            if (pDUUpdateBitPosition > MFR4300Memory.MaxFramePayload * 8)
                            {
                                raiseInPduWarning = true;
                            }
                        }
                        break;
                    case ESupportedCCType.MFR4200:
                        {
                            if (InFramePosition > MFR4200Memory.MaxFramePayload * 8)
                            {
                                raiseInFrameWarning = true;
                            }
                            if (pDUUpdateBitPosition > MFR4200Memory.MaxFramePayload * 8)
                            {
                                raiseInPduWarning = true;
                            }
                        }
                        break;
                    case ESupportedCCType.MFR4300:
                        {
                            if (InFramePosition > ERayMemory.MaxFramePayload * 8)
                            {
                                raiseInFrameWarning = true;
                            }
                            if (pDUUpdateBitPosition > ERayMemory.MaxFramePayload * 8)
                            {
                                raiseInPduWarning = true;
                            }
                        }
                        break;
                    case ESupportedCCType.MFR4300XP:
                        {
                            if (InFramePosition > ERayMemory.MaxFramePayload * 8)
                            {
                                raiseInFrameWarning = true;
                            }
                            if (pDUUpdateBitPosition > ERayMemory.MaxFramePayload * 8)
                            {
                                raiseInPduWarning = true;
                            }
                        }
                        break;
                    default:
                        // No special payload length criteria
                        break;
                }
                // Only a PDU warning stops the scan early; a frame warning keeps looping, but the
                // flag stays set.
                if (raiseInPduWarning)
                {
                    // Exit loop in error case
                    break;
                }
            }

            // At most one message is sent per signal instance, however many timings exceeded the
            // limit.
            if (raiseInFrameWarning || raiseInPduWarning)
            {
                m_SendMessage(MessageIDList.MSG_FRAME_SIGNAL_PAYLOAD_LENGTH_WARNING, MessagePriority.Medium, this, HILFrame.ShortName, signalData.ShortName.GetValue(ECUSignalRef));
            }
        }

        /// <summary>
        /// Checks if Node is setup for multiple busses on same node and if so it is the master
        /// </summary>
        internal bool IsPreparedForMultipleBussesOnCNAndIsMaster()
        {
            bool multipleBussesOnEveryCNAndNode = false;
            // Without a CN element the node counts as not prepared; otherwise only the
            // first element is looked at.
            if (m_torneTecNodeData.GetElements(EElementType.CN).Count > 0)
            {
                IElementSuperUser computationNode = m_torneTecNodeData.GetElements(EElementType.CN)[0];
                // ConfigurationId must be configurable and exactly 0; the cast to uint throws if
                // the value is stored with another type.
                if (computationNode.GetParameter("ConfigurationId").Configurable && (uint)computationNode.GetParameter("ConfigurationId").Value == 0)
                {
                    multipleBussesOnEveryCNAndNode = true;
                }
            }
            return multipleBussesOnEveryCNAndNode;
        }

        /// <summary>
        /// Migrates to ASCET/Simulink 2.0 parameter set.
        /// </summary>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        public void UpdateVersion2_0Parameters(IDataStructureSuperUser torneTecNodeData)
        {
            // TRC parameters are set first; the payload-length port sync runs last and acts on the
            // RXPayloadLengthPort values found at that point.
            UpdateTRCGenerationParameters(torneTecNodeData);
            UpdatePDUConceptParameters(torneTecNodeData, kMatrixData);
            SynchronizePayloadLengthPortParameterOfRxPDUs(torneTecNodeData);
        }

        /// <summary>
        /// Updates TRC generation parameters.
        /// </summary>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        private void UpdateTRCGenerationParameters(IDataStructureSuperUser torneTecNodeData)
        {
            foreach (IElementSuperUser hilInPort in GetAllHilInPorts(torneTecNodeData))
            {
                // In-ports get the common settings plus signal status and PDU receive status;
                // out-ports get alive counter and PDU TX control instead.
                SetCommonGenerateTRCVariables(hilInPort, torneTecNodeData);
                SetGenerateTRCSignalStatusVariables(hilInPort, torneTecNodeData, kMatrixData);
                SetGenerateTRCPDUReceiveStatusVariables(hilInPort, torneTecNodeData, kMatrixData);
            }

            foreach (IElementSuperUser hilOutPort in GetAllHilOutPorts(torneTecNodeData))
            {
                SetCommonGenerateTRCVariables(hilOutPort, torneTecNodeData);
                SetGenerateTRCSignalAliveCounterVariables(hilOutPort, torneTecNodeData, kMatrixData);
                SetGenerateTRCPDUTXControlVariables(torneTecNodeData, hilOutPort, kMatrixData);
            }
        }

        /// <summary>
        /// Updates PDU concept parameters.
        /// </summary>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        /// <param name="kMatrixData">Access to K-Matrix.</param>
        private void UpdatePDUConceptParameters(IDataStructureSuperUser torneTecNodeData, IKMatrixData kMatrixData)
        {
            foreach (IElementSuperUser hilSignal in torneTecNodeData.GetElements(EElementType.HILSignal))
            {
                SetPhysicalValueParameters(hilSignal);
            }

            foreach (IElementSuperUser hilPDU in torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                SetMaxNumberOfSLRawDataBytesParameter(hilPDU);
                SetInitSLModelStartEnableParameters(hilPDU, kMatrixData);
            }
        }

        /// <summary>
        /// Updates the RXPayloadLengthPort parameter of given RxPDU.
        /// </summary>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        private static void SynchronizePayloadLengthPortParameterOfRxPDUs(IDataStructureSuperUser torneTecNodeData)
        {
            foreach (IElementSuperUser hilPDU in torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                IEnumerable<IElement> parentHilInPorts = hilPDU.GetParents(EElementType.HILInPort);
                // If any in-port of a PDU requests the payload-length port, all in-ports of that
                // PDU get it, so they end up with the same value.
                if (IsAtLeastOneParameterOfHilInPortsTrue(parentHilInPorts, "RXPayloadLengthPort"))
                {
                    foreach (IElement parentHilInPort in parentHilInPorts)
                    {
                        parentHilInPort.GetParameter("RXPayloadLengthPort").Value = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets all HIL in ports from the node data.
        /// </summary>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        /// <returns>All HIL in ports from the node data.</returns>
        private static IEnumerable<IElementSuperUser> GetAllHilInPorts(IDataStructureSuperUser torneTecNodeData)
        {
            return torneTecNodeData.GetElements(EElementType.HILInPort);
        }

        /// <summary>
        /// Sets common GenerateTRC~Variable parameters based on parameter configurabilty.
        /// </summary>
        /// <param name="hilPort">HILPort element.</param>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        private void SetCommonGenerateTRCVariables(IElementSuperUser hilPort, IDataStructureSuperUser torneTecNodeData)
        {
            SetGenerateTRCSignalValueVariables(hilPort, torneTecNodeData, kMatrixData);
            SetGenerateTRCSignalValidityVariables(hilPort);
            SetGenerateTRCPDUUpdateBitVariables(hilPort, torneTecNodeData, kMatrixData);
            SetGenerateTRCPDURawDataVariables(hilPort);
            SetGenerateTRCPDUCRCVariables(hilPort);
        }

        /// <summary>
        /// Sets GenerateTRCSignalValidityVariables based on the other GenerateTRC~Variable settings.
        /// </summary>
        /// <param name="hilPort">HILPort element.</param>
        private void SetGenerateTRCSignalValidityVariables(IElementSuperUser hilPort)
        {
            // Only out-ports get this parameter here; in-ports keep their current value.
            if (hilPort.Type != EElementType.HILInPort)
            {
                // Enabled only when signal variables, invalid-value correctness and the validity
                // port all hold; it stays configurable only while invalid-value correctness holds.
                SetParameter(hilPort, 
                    "GenerateTRCSignalValidityVariables", 
                    GetGenerateTRCSignalVariable(hilPort) && InvalidValueCorrectness(hilPort) && GetGenerateValidityPort(hilPort),
                    InvalidValueCorrectness(hilPort));
            }
        }

        /// <summary>
        /// Helper function to reduce clutter when setting parameters (old PlatformSpecificFinalize mechanism).
        /// </summary>
        /// <param name="element">DataModel element.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="value">Value of the parameter.</param>
        /// <deprecated>Parameter Configurability should not be changed with PlatformSpecificFinalize()!</deprecated>
        internal static void SetParameter(IElement element, string parameterName, object value)
        {
            // The parameter must exist; its Configurable flag is left unchanged.
            element.GetParameter(parameterName).Value = value;
        }

        /// <summary>
        /// Helper function to reduce clutter when setting parameters (old PlatformSpecificFinalize mechanism).
        /// </summary>
        /// <param name="element">DataModel element.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="value">Value of the parameter.</param>
        /// <param name="configurable">Configurability of the parameter.</param>
        /// <deprecated>Parameter Configurability should not be changed with PlatformSpecificFinalize()!</deprecated>
        internal static void SetParameter(IElementSuperUser element, string parameterName, object value, bool configurable)
        {
            IParameter parameter = element.GetParameter(parameterName);
            parameter.Value = value;
            // Configurability is overwritten together with the value, so a parameter that was
            // locked can become editable again.
            parameter.Configurable = configurable;
        }

        /// <summary>
        /// Retrieves the value of specified parameter from the IDataStructureSuperUser element.
        /// </summary>
        /// <typeparam name="T">The type of the value of the parameter to retrieve.</typeparam>
        /// <param name="element">The IDataModelElement containing the parameter whose value to get.</param>
        /// <param name="parameterName">The name of the parameter whose valuse to get.</param>
        /// <returns>The parameter's value.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        /// <paramref name="parameterName"/> parameter doesn't exist in the element provided.</exception>
        /// <exception cref="InvalidCastException">The type of the parameter supplied is different from the type of the value of the parameter in the element.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> element supplied is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="parameterName"/> parameter doesn't exist in <paramref name="element"/> element.</exception>
        public static T GetParameter<T>(IElement element, string parameterName)
        {
            T val = default(T);
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            try
            {
                // A missing parameter is reported as ArgumentException; a parameter whose value is
                // null returns default(T) without any error.
                if (DoesParameterExist(element, parameterName))
                {
                    IParameter param = element.GetParameter(parameterName);
                    if (null != param.Value)
                    {
                        try
                        {
                            // A direct unboxing cast only works when the stored type is exactly T;
                            // a boxed int cast to long would throw here.
                            val = (T)param.Value;
                        }
                        catch (InvalidCastException ex)
                        {
                            // Alternative version: try to do a cast - in case of invalid cast a second exception will be generated - same effect though.
                            try
                            {
                                Type valType = typeof(T);
                                // Fallback conversion, for example a boxed int into long; if it
                                // also fails, the error is rethrown with the first cast exception
                                // as the inner one.
                                val = (T)Convert.ChangeType(param.Value, valType);
                            }
                            catch
                            {
                                throw new InvalidCastException(string.Format("TODO",
                                                                            parameterName,
                                                                            element.Type,
                                                                            param.Value.GetType(), typeof(T)), ex);
                            }
                        }
                    }
                }
                else
                {
                    throw new ArgumentException(string.Format("Element {0} doesn't contain the specified parameter.", element), parameterName);
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException ex)
            {
                // A KeyNotFoundException from the data model is rethrown with the parameter name
                // and element type, keeping the original as the inner exception.
                throw new System.Collections.Generic.KeyNotFoundException(string.Format("TODO", parameterName, element.Type), ex);
            }
            return val;
        }

        /// <summary>
        /// Checks if the specified 
        /// <see cref="torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IParameter"/> instance exists in the given 
        /// <see cref="torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IElement"/> element.
        /// </summary>
        /// <param name="element">The <see cref="torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IElement"/> instance whereby to check for 
        /// the existence of the given <see cref="torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IParameter"/> instance.</param>
        /// <param name="parameterName">The name of the <see cref="torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IParameter"/> instance
        /// which will be checked for existence in the provided <see cref="torneTec.FlexRayMM.FlexRayDataModel.Interfaces.IElement"/> boject.</param>
        /// <returns>'True' if the specified parameter instance exists. 'False' means that this parameter is not present in the provided element.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="element"/> element supplied is null.</exception>
        public static bool DoesParameterExist(IElement element, string parameterName)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Lookup by exact key in the element's parameter dictionary.
            return element.GetParameters().ContainsKey(parameterName);
        }

        /// <summary>
        /// Sets GenerateTRCSignalStatusVariables based on the other GenerateTRC~Variable settings.
        /// </summary>
        /// <param name="hilPort">HILPort element.</param>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        /// <param name="kMatrixData">Access to K-Matrix.</param>
        private static void SetGenerateTRCSignalStatusVariables(IElementSuperUser hilPort, IDataStructureSuperUser torneTecNodeData, IKMatrixData kMatrixData)
        {
            // Status variables are enabled only with signal variables and either a read-status or
            // a validity port; the parameter is locked when the port is used for XCP.
            SetParameter(hilPort,
                "GenerateTRCSignalStatusVariables",
                GetGenerateTRCSignalVariable(hilPort) && (GetGenerateReadStatusPort(hilPort) || GetGenerateValidityPort(hilPort)),
                !IsHilPortUsedForXCP(hilPort, torneTecNodeData, kMatrixData));
        }

        /// <summary>
        /// Sets GenerateTRCPDUReceiveStatusVariables based on the other GenerateTRC~Variable settings.
        /// </summary>
        /// <param name="hilPort">HILPort element.</param>
        /// <param name="torneTecNodeData">torneTec node containing FlexRay data structure.</param>
        /// <param name="kMatrixData">Access to K-Matrix.</param>
        private static void SetGenerateTRCPDUReceiveStatusVariables(IElementSuperUser hilPort, IDataStructureSuperUser torneTecNodeData, IKMatrixData kMatrixData)
        {
            // Always reset to false; only its configurability depends on whether the port is used
            // for XCP.
            SetParameter(hilPort,
                "GenerateTRCPDUReceiveStatusVariables",
                false,
                !IsHilPortUsedForXCP(hilPort, torneTecNodeData, kMatrixData));
        }
    }
}
