using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Bus.Common.FlexRayProjectMigrator.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.Bus.Common.FlexRayProjectMigrator.Internal;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Filter;
using FlexRayDataModel = torneTec.FlexRayMM.FlexRayDataModel;
using TorneTec.Hbc.Data;
using TorneTec.Hbc.Data.Helpers.Misc;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// This class performs the migration of FlexRay data between FlexRay Configurator
    /// project files ("cfg" or "fibex3" format) and FlexRay project data in FlexRay Configuration
    /// Editor/Cockpit "cfx" project format.
    /// </summary>
    /// <remarks>
    /// It provides the <see cref="IFlexRayProjectMigrator"/> interface to manage
    /// the migration between the two formats.
    /// </remarks>
    public class FlexRayProjectMigrator : IFlexRayProjectMigrator
    {
        private SendMessage sendMessage; //To pass the event so that it helps to inform the parent application.

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="sendMessage">The event to pass the logs.</param>
        public FlexRayProjectMigrator(SendMessage sendMessage)
        {
            this.sendMessage = sendMessage;
        }

        /// <summary>
        /// Migrates the old FlexRay data ("cfg" or "fibex3" project files) to new FlexRay data ("cfx" project file).
        /// </summary>
        /// <remarks>
        /// Migration progress will be documented via log messages which can be catched by registering at the <see cref="MessageManager.Interfaces.SendMessage"/> delegate.
        /// </remarks>
        /// <param name="torneTecNodeData">The input data node taken from the FlexRay network data tree. This parameter can correspond
        /// to both the FlexRay 2.1(cfg) and the new FlexRay 4.0(cfx) formats:
        /// <list type="bullet">
        /// <item>In case of a FlexRay 2.1 project, this parameter is an instance of the Dictionary class, where the request was queried from the FlexRay data
        /// tree and the dictionary is constructed in the following form: {"NodeType", data node}.
        /// For details see the documentation of the <see cref="FlexRayData.Configurator.GetSingleData"/>
        /// and <see cref="FlexRayData.Configurator.GetFilteredData"/> methods.
        /// </item>
        /// <item>In case of a FlexRay 4.0 project, this parameter is the project itself, i.e: <see cref="FlexRayProject"/> class.</item>
        /// </list>       
        /// </param> 
        /// <param name="bdas">
        /// The <see cref="IBusDataAccessSupporter"/> interface provides access to the entire FlexRay data tree (FlexRay network data model).
        /// <para>Node data of this tree contain the following information:
        /// <list type="bullet">
        /// <item>If the old FlexRay 2.1 data (KMatrix) exists then it comes from the input file of the project.</item>
        /// <item>If the new data comes from input file of the project then this represents the user setting.</item>
        /// </list>
        /// </para>
        /// </param>
        /// <returns>Result of the migration.</returns>
        public IResult Migrate(object torneTecNodeData, IBusDataAccessSupporter bdas)
        {
            // A data structure with a null "ECUNetworkFileName" on its root goes the cfg route;
            // any non-null value selects the KMatrix route. Anything that is not a data structure
            // is handled as the cfg dictionary form.
            if (torneTecNodeData is IDataStructureSuperUser)
            {
                //For getting old ECU Network file(cfg), we use property "ECUNetworkFileName" as "line marker"
                IParameter parameter = ((IDataStructureSuperUser)torneTecNodeData).GetRootElement().GetParameter("ECUNetworkFileName");

                if (parameter.Value == null)
                {
                    return MigrateCfgData(torneTecNodeData, bdas);
                }
                else
                {
                    return MigrateKMatrixData(torneTecNodeData, bdas);
                }
            }

            // Here the input is expected to be the dictionary form; the cast inside MigrateCfgData
            // throws if it is neither kind.
            return MigrateCfgData(torneTecNodeData, bdas);
        }

        #region migration for file format Version 1.4 ( CFG and FIBEX3 file)

        /// <summary>
        /// Copies the old tree into a fresh one, clears dangling second-channel port links, runs
        /// the old-project migration, then the entity migrators. Failure of the old-project step
        /// returns a false result instead of throwing; other failures surface as
        /// ProjectMigrationException.
        /// </summary>
        private IResult MigrateCfgData(object torneTecNodeData, IBusDataAccessSupporter bdas)
        {

            IDictionary<string, object> dic = null;
            IDataStructureSuperUser newdSPACENodeData;
            IKMatrixData KMatrix;

            try
            {
                //Create new data tree instance with default root element
                newdSPACENodeData = new FlexRayDataModel.DataStructure(EDataStructureType.torneTecFlexRayData, this.sendMessage);
                // KMatrix is taken unfiltered so the old-project migration sees the whole network.
                KMatrix = bdas.FlexRayDataModel.KMatrixData((IPartitionFilterSet)null);

                #region Copy old torneTec node data to new node data structure

                if (torneTecNodeData is IDataStructureSuperUser)
                {
                    ((IDataStructureSuperUser)torneTecNodeData).CopyTo(newdSPACENodeData);
                }
                else
                {
                    // The dictionary must hold a "DataManager" entry that is a data structure; a
                    // missing key or other type throws and is rewrapped as
                    // ProjectMigrationException. dic stays null for the data structure form.
                    dic = (IDictionary<string, object>)torneTecNodeData;
                    ((IDataStructureSuperUser)dic["DataManager"]).CopyTo(newdSPACENodeData);
                }   


                //Remove the RelatedPort property that don't have target.
                IEnumerable<IElement> hilInPorts = newdSPACENodeData.GetElements(EElementType.HILInPort);

                // A copied port may still reference a second-channel port that was not copied.
                // Such a reference is set to null so later steps see only targets present in the
                // new tree; a null reference is left alone.
                foreach (IElement ele in hilInPorts)
                {
                    IElement relatedPort = (IElement)ele.GetParameter("RelatedHILInPortOnTheSecondChannel").Value;

                    if (relatedPort != null)
                    {
                        string relatedPortId = relatedPort.Id;

                        if (!newdSPACENodeData.ContainsElement(relatedPortId))
                        {
                            ele.GetParameter("RelatedHILInPortOnTheSecondChannel").Value = null;
                        }
                    }
                }

                // Same cleanup for output ports and their second-channel links.
                IEnumerable<IElement> hilOutPorts = newdSPACENodeData.GetElements(EElementType.HILOutPort);

                foreach (IElement ele in hilOutPorts)
                {
                    IElement relatedPort = (IElement)ele.GetParameter("RelatedHILOutPortOnTheSecondChannel").Value;

                    if (relatedPort != null)
                    {
                        string relatedPortId = relatedPort.Id;

                        if (!newdSPACENodeData.ContainsElement(relatedPortId))
                        {
                            ele.GetParameter("RelatedHILOutPortOnTheSecondChannel").Value = null;
                        }
                    }
                }

                #endregion


                #region Migrate old FlexRay project to new FlexRay project

                FlexRayOldProjectMigration migration = new FlexRayOldProjectMigration(sendMessage);

                // Any exception here becomes a false result rather than a
                // ProjectMigrationException, so callers must check the result as well as catch.
                try
                {
                    //Migrate ECU Network data (FlexRay.cfg)
                    torneTecNodeData = migration.Migrate(KMatrix, newdSPACENodeData,dic);
                }
                catch (Exception)
                {
                    return new Result(false);
                }

                //Migrate old data to the new torneTec Node Data Structure
                IParameterObject paraObject = new ParameterObject(null, newdSPACENodeData, bdas);

                EntityMigratorFactory entityMigratorFactory = new EntityMigratorFactory(paraObject);

                // The query is deferred, so each of the two loops below sorts again, but both walk
                // the one list that CreateEntityMigrators returned. Ordering by FrEntityType makes
                // instances of earlier entity types exist before later ones are handled.
                var allEntityMigrators = from el in entityMigratorFactory.CreateEntityMigrators()
                                         orderby el.FrEntityType
                                         select el;            

                //Create instance and initial its properties
                foreach (EntityMigrator elementMigrator in allEntityMigrators)
                {
                    // All instances are created before any relation, so a relation can point to an
                    // entity of any type.
                    elementMigrator.CreateInstancesAndSetProperties();
                }

                //Create relation
                foreach (EntityMigrator elementMigrator in allEntityMigrators)
                {
                    elementMigrator.CreateRelations();
                }

                #endregion

                return new Result(true);
                
            }
            catch (ProjectMigrationException ex)
            {
                // Rethrowing with "throw ex" resets the stack trace of the exception.
                throw ex;
            }
            catch (Exception ex)
            {
                // Only the outer message is kept here, unlike MigrateKMatrixData, which prefers
                // the inner exception's message.
                throw new ProjectMigrationException(
                    "Exception occured during project migration: " +
                    ex.Message,
                    ex);
            }
        }

        #endregion


        #region Migration for file format Version 3.0

        /// <summary>
        /// Migration for file format Version 3.0
        /// </summary>
        /// <param name="ecuNetworkData"> ECU Network data</param>
        /// <param name="bdas">BusDataAccessSupporter interface</param>
        /// <returns></returns>
        public IResult MigrateKMatrixData(object ecuNetworkData, IBusDataAccessSupporter bdas)
        {  
            try
            {
                
                // A non-IDataStructure input yields null here, passed on to ParameterObject as is.
                IDataStructure newdSPACENodeData = ecuNetworkData as IDataStructure;

                //Migrate old data to the new torneTec Node Data Structure
                IParameterObject paraObject = new ParameterObject(newdSPACENodeData, null, bdas);

                EntityMigratorFactory entityMigratorFactory = new EntityMigratorFactory(paraObject);

                // Deferred query as in MigrateCfgData: each loop sorts the same migrators again.
                var allEntityMigrators = from el in entityMigratorFactory.CreateEntityMigrators()
                                         orderby el.FrEntityType
                                         select el;
                

                //Create instance and initial its properties
                foreach (EntityMigrator elementMigrator in allEntityMigrators)
                {
                    elementMigrator.CreateInstancesAndSetProperties();
                }

                //Create relation
                foreach (EntityMigrator elementMigrator in allEntityMigrators)
                {
                    elementMigrator.CreateRelations();
                }

                return new Result(true);
            }
            catch (ProjectMigrationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // The message uses the inner exception's text when present, the outer exception is
                // kept as cause.
                throw new ProjectMigrationException(
                    "Exception occured during project migration: " +
                    (ex.InnerException != null ? ex.InnerException.Message : ex.Message),
                    ex);
            }
        }

        #endregion
    }
}
