// Stand-in for the interfaces of the Google2u plug-in (Google2u.IGoogle2uRow, IGoogle2uDB) (the plug-in cannot be had here):
// the game's generated tables and rows implement them; the rows and their data are the game's own generated code.
namespace Google2u
{
    /// <summary>One row of a generated table: its cells as strings, by column index or column name.</summary>
    public interface IGoogle2uRow
    {
        int Length { get; }

        string this[int i] { get; }

        string GetStringDataByIndex(int index);

        string GetStringData(string colID);
    }

    /// <summary>A generated table: looks a row up by its id.</summary>
    public interface IGoogle2uDB
    {
        IGoogle2uRow GetGenRow(string in_RowString);
    }
}
