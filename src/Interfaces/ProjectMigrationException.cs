using System;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Interfaces
{
    /// <summary>
    /// Thrown when a project cannot be migrated; the cause is kept as the inner exception.
    /// </summary>
    public class ProjectMigrationException : Exception
    {
        public ProjectMigrationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
