/*
 * Minimal in-memory table: an ordered list of column names, plus rows stored as dictionaries from
 * column name to value. AddRow matches values to columns by position.
 */
using System;
using System.Collections.Generic;

public class DataRow : Dictionary<string, object> {
    /// <summary>
    /// Reading a missing column returns null instead of throwing, and writing a missing column adds
    /// it.
    /// </summary>
    public object this[string column] {
        get {
            if (this.ContainsKey(column)) {
                return base[column];
            }
            return null;
        }
        set {
            if (this.ContainsKey(column)) {
                base[column] = value;
            } else {
                this.Add(column, value);
            }
        }
    }
}

public class DataTable {

    public DataTable() {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }

    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }
    
    public DataRow this[int row] {
        get { return Rows[row]; }
    }

    /// <summary>
    /// values must match Columns in count and order; a count mismatch throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void AddRow(object[] values) {
        if (values.Length != Columns.Count) {
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        }

        DataRow row = new DataRow();
        for (int i = 0; i < values.Length; i++) {
            row[Columns[i]] = values[i];
        }
        Rows.Add(row);
    }
}
