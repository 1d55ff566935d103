/*
 * Maps each department report type to the export formats it offers and to the method that produces
 * that export. All builds a fresh list of DepartmentReportModel entries, each pairing a type and a
 * format with an export delegate and, for some reports, the sort keys to offer. Each export method
 * casts the department id to uint, constructs the matching report object and either previews it or
 * writes it out as Excel or CSV. All of these methods share one three-parameter signature so they
 * fit the DepExport delegate, even where sort or search goes unused.
 */
using Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using NEW_EMP.Reports;
using System.ComponentModel;

namespace Employees.DataModel.Reports {
    public static class DepartmentReportExporter {
        /// <summary>
        /// These names are the sort keys listed in the Sorting arrays that All attaches to the
        /// enroll and applicants reports.
        /// </summary>
        public const string ENROLL_DATE = "Enroll Date";
        public const string CLIENT_NAME = "Client Name";
        public const string NAME = "Name";
        /// <summary>
        /// Returns a new list on every call, grouped by report type with the PDF entry first; the
        /// birthday report has only a PDF entry, and no report offers all three formats.
        /// </summary>
        public static IList<DepartmentReportModel> All() {
            var list = new List<DepartmentReportModel>();
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.ChartCheckReport, ExportType = DepartmentReportExportType.Pdf, Export = ChartCheckReportPdf });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.ChartCheckReport, ExportType = DepartmentReportExportType.Excel, Export = ChartCheckReportExcel });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.ExpiredChartReport, ExportType = DepartmentReportExportType.Pdf, Export = ExpiredChartReportPdf });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.ExpiredChartReport, ExportType = DepartmentReportExportType.Csv, Export = ExpiredChartReportCSV });
            // Only the enroll and applicants entries set Sorting; the other entries leave it null.
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.EmployeesEnrollReport, ExportType = DepartmentReportExportType.Pdf, Export = EmployeesEnrollReportPdf, Sorting = new[] { CLIENT_NAME, ENROLL_DATE } });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.EmployeesEnrollReport, ExportType = DepartmentReportExportType.Excel, Export = EmployeesEnrollReportExcel, Sorting = new[] { CLIENT_NAME, ENROLL_DATE } });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.ApplicantsReport, ExportType = DepartmentReportExportType.Pdf, Export = ApplicantsReportPdf, Sorting = new[] { NAME, ENROLL_DATE } });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.ApplicantsReport, ExportType = DepartmentReportExportType.Excel, Export = ApplicantsReportExcel, Sorting = new[] { NAME, ENROLL_DATE } });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.EmployeesBirthdayReport, ExportType = DepartmentReportExportType.Pdf, Export = EmployeesBirthdayReportPdf });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.TrainingList, ExportType = DepartmentReportExportType.Pdf, Export = ExportTrainingListPdf });
            list.Add(new DepartmentReportModel() { Type = DepartmentReportType.TrainingList, ExportType = DepartmentReportExportType.Csv, Export = ExportTrainingListCSV });
            return list;
        }
        public static void ChartCheckReportPdf(int depId, SortingModel sort = null, string search = null) {
            // The search text is read as integer ids separated by commas, spaces or semicolons,
            // with empty pieces dropped: "12, 7;3" gives [12, 7, 3], and a null or empty search
            // gives an empty array. A piece that is not an integer makes Convert.ToInt32 throw
            // before any report is built.
            var ids = (search??"").Split(new[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToArray();
            var report = new ChartReport((uint)depId, sort, ids);
            report.Preview();
        }
        public static void ChartCheckReportExcel(int depId, SortingModel sort = null, string search = null) {
            // The Excel export passes null instead of an id list, so the search text has no effect
            // here.
            var report = new ChartReport((uint)depId, sort, null);
            report.ExportExcel();
        }
        public static void ExpiredChartReportPdf(int depId, SortingModel sort = null, string search = null) {
            // The expired chart, birthday and training reports take only the department id; sort
            // and search are not used.
            var report = new ExpiredChartReport((uint)depId);
            report.Preview();
        }
        public static void ExpiredChartReportCSV(int depId, SortingModel sort = null, string search = null) {
            var report = new ExpiredChartReport((uint)depId);
            report.InCSV();
        }
        public static void EmployeesEnrollReportPdf(int depId, SortingModel sort = null, string search = null) {
            // The sort choice is handed to the enroll and applicants reports, matching the keys
            // All offers for them.
            var report = new EnrollReport((uint)depId, sort);
            report.Preview();
        }
        public static void EmployeesEnrollReportExcel(int depId, SortingModel sort = null, string search = null) {
            var report = new EnrollReport((uint)depId, sort);
            report.ExportExcel();
        }
        public static void ApplicantsReportPdf(int depId, SortingModel sort = null, string search = null) {
            var report = new ApplicationReport((uint)depId, sort);
            report.Preview();
        }
        public static void ApplicantsReportExcel(int depId, SortingModel sort = null, string search = null) {
            var report = new ApplicationReport((uint)depId, sort);
            report.ExportExcel();
        }
        public static void EmployeesBirthdayReportPdf(int depId, SortingModel sort = null, string search = null) {
            var report = new BirthdayReport((uint)depId);
            report.Preview();
        }
        public static void ExportTrainingListPdf(int depId, SortingModel sort = null, string search = null) {
            var report = new TrainingsReport((uint)depId);
            report.Preview();
        }
        public static void ExportTrainingListCSV(int depId, SortingModel sort = null, string search = null) {
            var report = new TrainingsReport((uint)depId);
            // Training CSV output goes through TrainingInCSV, not the InCSV call the expired chart
            // report uses.
            report.TrainingInCSV();
        }
    }

    /// <summary>
    /// The Description attributes hold each report type's display text; values start at 1, so 0
    /// matches no member.
    /// </summary>
    public enum DepartmentReportType {
        [Description("Chart Check Report")] ChartCheckReport = 1,
        [Description("Expired Chart Report")] ExpiredChartReport = 2,
        [Description("Employees Enroll Report")] EmployeesEnrollReport = 3,
        [Description("Applicants Report")] ApplicantsReport = 4,
        [Description("Employees Birthday Report")] EmployeesBirthdayReport = 5,
        [Description("Export Training List")] TrainingList = 6,
    }

    /// <summary>
    /// Export formats also start at 1; All pairs each report type with a subset of them.
    /// </summary>
    public enum DepartmentReportExportType {
        Pdf = 1,
        Excel = 2,
        Csv = 3
    }
}
