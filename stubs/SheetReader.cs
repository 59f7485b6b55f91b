// Stand-in for the cloud balance-sheet reader: the cloud is out of reach, so a tab is read from
// Sheets/<sheetId>/<tabName>.csv beside the program. The first row names T's fields; one T a row.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

public static class SheetReader
{
    public static T[] ReadSheet<T>(string sheetId, string tabName) where T : new()
    {
        var file = Path.Combine(AppContext.BaseDirectory, "Sheets", sheetId, tabName + ".csv");
        if (!File.Exists(file)) return null;
        var rows = File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => l.Split(',').Select(c => c.Trim()).ToArray()).ToArray();
        var fields = rows[0].Select(typeof(T).GetField).ToArray();
        return rows.Skip(1).Select(row =>
        {
            var item = new T();
            for (int i = 0; i < fields.Length; i++)
                fields[i].SetValue(item, Convert.ChangeType(row[i], fields[i].FieldType, CultureInfo.InvariantCulture));
            return item;
        }).ToArray();
    }
}
