using System;
using System.Globalization;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal.PropertyMapping
{
    /// <summary>
    /// A helper class containing Methods for mapping a old property to a new one
    /// </summary>
    internal static class PropertyMappingMethods
    {
        #region Fields and properties

        /// <summary>
        /// A fixed culture keeps number and date conversion independent of the machine's regional
        /// settings.
        /// </summary>
        private static readonly IFormatProvider fp = CultureInfo.GetCultureInfo("en-US");

        #endregion Fields and properties

        /// <summary>
        /// Sets the value of the FlexRay parameter and its configurable state on the entity,
        /// converting the value to the type specified by T where needed.
        /// </summary>
        /// <typeparam name="T">Any c# value</typeparam>
        /// <param name="dataAccessor">The used dataAccessor.</param>
        /// <param name="paEntity">The hbc entity.</param>
        /// <param name="frEntity">The FlexRay entity.</param>
        /// <param name="frParameterName">Name of the FlexRay parameter.</param>
        internal static void MigratePropertyStandard<T>(dynamic dataAccessor, IObjectBase paEntity, IElement frEntity,
            string frParameterName)
        {
            Type type = typeof (T);
            // The parameter is looked up twice, once for the value and once for the configurable
            // flag.
            Object value = frEntity.GetParameter(frParameterName).Value;
            Boolean isConfigurable = frEntity.GetParameter(frParameterName).Configurable;

            // A missing value leaves the target entity untouched, including its settable state.
            if (value == null)
                return;

            // For a Nullable target the value is converted only when its runtime type differs from
            // the underlying type; a matching type falls through to the direct cast below.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof (Nullable<>))
            {
                Type underlyingType = Nullable.GetUnderlyingType(typeof (T));
                if (!underlyingType.IsEquivalentTo(value.GetType()))
                {
                    // Convert.ChangeType throws if the value cannot be converted to the underlying
                    // type.
                    T convertedValue = (T) Convert.ChangeType(value, underlyingType, fp);
                    dataAccessor.SetValue(paEntity, convertedValue);
                    // The dynamic call binds to the SetSettable extension only if the runtime
                    // binder finds it; it casts the accessor to ISettableSettable.
                    dataAccessor.SetSettable(paEntity, isConfigurable);
                    return;
                }
            }
            // Any value becomes its invariant-style text, so a String target never needs a cast.
            if (type.IsEquivalentTo(typeof (String)))
            {
                String convertedValue = Convert.ToString(value, fp);
                dataAccessor.SetValue(paEntity, convertedValue);
                dataAccessor.SetSettable(paEntity, isConfigurable);
                return;
            }

            // The cast unboxes and requires the value's runtime type to match T exactly; an int
            // cannot become a long here.
            dataAccessor.SetValue(paEntity, (T) value);
            dataAccessor.SetSettable(paEntity, isConfigurable);
        }

        /// <summary>
        /// Converts source paramter to the type specified by T (typically int, uint or bool)
        /// </summary>
        /// <typeparam name="T">Any c# value</typeparam>
        /// <param name="dataAccessor">The used dataAccessor.</param>
        /// <param name="paEntity">The hbc entity.</param>
        /// <param name="frEntity">The FlexRay entity.</param>
        /// <param name="frParameterName">Name of the FlexRay parameter.</param>
        internal static void MigratePropertyWithConversion<T>(dynamic dataAccessor, IObjectBase paEntity,
            IElement frEntity, string frParameterName)
        {
            T convertedValue;
            // Unlike the standard migration, a null value throws here, and the configurable state
            // is never written.
            Object value = frEntity.GetParameter(frParameterName).Value;

            // Version does not implement IConvertible, so it is converted through its text, for
            // example "1.2.3".
            if (value.GetType() == typeof (Version) && typeof (T) == typeof (String))
            {
                convertedValue = (T) Convert.ChangeType(value.ToString(), typeof (T), fp);
            }
            else
            {
                convertedValue = (T) Convert.ChangeType(value, typeof (T), fp);
            }
            dataAccessor.SetValue(paEntity, convertedValue);
        }
    }
}
