/*
 * Contract for moving state: one member exports migration data and the other imports it.
 */
namespace SRInputPerformanceLib
{
    public interface ISRDataMigrationBase
    {
        void MigrateData(SRPerformanceMigrateDataBase data);

        SRPerformanceMigrateDataBase GetDataToBeMigrate();
    }
}
