// Stand-in for Crystal Reports, renderer and printer. Printing appends plain text (the report
// class, its parameters, every data row) to <PrinterName>.txt in the folder that the setting
// printerFolder names.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using CrystalDecisions.ReportAppServer.Controllers;
using EltaZo.Common;

namespace CrystalDecisions.Shared
{
    public enum PaperOrientation { DefaultPaperOrientation }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportClass : IDisposable
    {
        internal DataView Data;
        internal readonly List<KeyValuePair<string, object>> Parameters = new List<KeyValuePair<string, object>>();

        public void SetDataSource(DataTable table) { Data = new DataView(table); }
        public void SetDataSource(DataView view) { Data = view; }

        public void SetParameterValue(string name, object value)
        {
            // A repeated name adds another entry, so every value given is printed, whereas Crystal
            // Reports sets the named parameter's single value.
            Parameters.Add(new KeyValuePair<string, object>(name, value));
        }

        public ReportClientDocument ReportClientDocument { get { return new ReportClientDocument(this); } }

        /// <summary>
        /// The empty body releases nothing, unlike Crystal Reports, whose Dispose frees the loaded
        /// report.
        /// </summary>
        public void Dispose() { }
    }
}

namespace CrystalDecisions.ReportAppServer.Controllers
{
    using CrystalDecisions.CrystalReports.Engine;

    public class ReportClientDocument
    {
        public PrintOutputController PrintOutputController { get; private set; }

        internal ReportClientDocument(ReportClass report) { PrintOutputController = new PrintOutputController(report); }
    }

    public class PrintReportOptions
    {
        public string PrinterName { get; set; }
    }

    public class PrintOutputController
    {
        private readonly ReportClass report;

        internal PrintOutputController(ReportClass report) { this.report = report; }

        public void PrintReport(PrintReportOptions options)
        {
            StringBuilder text = new StringBuilder("Report: " + report.GetType().Name + Environment.NewLine);
            foreach (KeyValuePair<string, object> p in report.Parameters)
            {
                text.AppendLine(p.Key + " = " + p.Value);
            }
            if (report.Data != null)
            {
                foreach (DataRowView row in report.Data)
                {
                    text.AppendLine(String.Join(" | ", row.Row.ItemArray));
                }
            }
            string folder = MainProgramSettings.defaultInstance.settingsFile["printerFolder"];
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, options.PrinterName + ".txt"), text.ToString());
        }
    }
}
