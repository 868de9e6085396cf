// Stand-in for the members of the ADOX/ADODB COM type libraries (Microsoft ADO Ext. for DDL, Microsoft ActiveX Data
// Objects) that ADOX.cs leaves out and StorageContext.CreateStorageDb uses: plain interfaces, so the Windows-only
// storage-creation path compiles; on other platforms that path cannot run.
namespace ADOX
{
    public interface _Collection
    {
        int Count { get; }

        void Refresh();
    }

    public interface Catalog
    {
        Tables Tables { get; }

        object ActiveConnection { get; set; }

        object Create(string connectString);
    }

    public interface Table
    {
        string Name { get; set; }

        Columns Columns { get; }
    }
}

namespace ADODB
{
    public interface Connection
    {
        void Close();
    }
}
