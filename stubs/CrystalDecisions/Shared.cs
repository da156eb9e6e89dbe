// Stand-in for the report runtime's CrystalDecisions.Shared namespace: only the types and members that
// the program calls. It is not the real library.
using System;
using System.Collections;

namespace CrystalDecisions.Shared
{
	public enum ParameterValueKind { NumberParameter, CurrencyParameter, BooleanParameter, DateParameter, StringParameter, DateTimeParameter, TimeParameter }

	public enum PrinterDuplex { Default, Simplex, Horizontal, Vertical }

	/// <summary>
	/// Only Excel is declared in this stub, while the public enumeration has more formats, such as
	/// PortableDocFormat.
	/// </summary>
	public enum ExportFormatType { Excel }

	public enum ExportDestinationType { DiskFile }

	public enum AreaSectionKind { PageHeader }

	public class ExportOptions {
		public ExportDestinationType ExportDestinationType;
		public ExportFormatType ExportFormatType;
		public object FormatOptions;
	}

	public class ExcelFormatOptions {
		public AreaSectionKind ExcelAreaType;
		public bool ExcelUseConstantColumnWidth = true;
	}

	public class ParameterDiscreteValue {
		public object Value;
	}

	public class ParameterValues : CollectionBase {
		public void Add(ParameterDiscreteValue valeur) { List.Add(valeur); }
	}

	public class NameValuePair2 {
		public NameValuePair2(object name, object value) { Name = name; Value = value; }
		public object Name;
		public object Value;
	}

	public class DbConnectionAttributes {
		public ArrayList Collection = new ArrayList();
	}

	public class ConnectionInfo {
		public string ServerName = "";
		public string DatabaseName = "";
		public string UserID = "";
		public string Password = "";
		public DbConnectionAttributes Attributes = new DbConnectionAttributes();
	}

	public class TableLogOnInfo {
		public ConnectionInfo ConnectionInfo = new ConnectionInfo();
	}
}
