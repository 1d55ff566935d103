/*
 * Describes one entry of the department report list: the report, its export format, the sort keys
 * offered and the delegate that runs the export; SortingModel carries a chosen key and direction.
 */
using System;

using static Common.Extensions.EnumerationExtensions;
namespace Employees.DataModel.Reports {
    public class DepartmentReportModel {
        public string Name { get { return ExportType.Description(); } }
        public DepartmentReportType Type { get; set; }
        public DepartmentReportExportType ExportType { get; set; }
        public delegate void DepExport(int depId, SortingModel sort=null, string search=null);
        public DepExport Export { get; set; }
        public string[] Sorting { get; set; }
    }

    public class SortingModel {
        public string Title { get; set; }
        public string Name { get; set; }
        public bool Descending { get; set; }
    }
}
