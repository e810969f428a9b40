/*
 * Builds the smallest package that a renderer can open: a workbook part, one sheet whose only cell
 * A1 points at shared string 0 holding the token "TITLE", and the relationship that links the
 * workbook to the sheet. It then checks that rendering fails with the error that ResolveString
 * raises for every id, so the test passes as soon as the renderer asks for any resolved string.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Text;
using CaldeMex.Xlsx;
using CaldeMex.Xlsx.Data;
using Xunit;

namespace CaldeMex.Xlsx.Tests
{
    public class RenderDocumentTests
    {
        private const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        /// <summary>
        /// Prefix of each content type; AddPart appends the kind, e.g. sheet.main+xml.
        /// </summary>
        private const string ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.";

        [Fact]
        public void RenderDocumentStopsAtTheFirstHiddenString()
        {
            // A fresh temp folder keeps each run from meeting a report.xlsx left by an earlier
            // one.
            string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "report.xlsx");
            using (Package package = Package.Open(file, FileMode.Create))
            {
                PackagePart workbook = AddPart(package, "/xl/workbook.xml", "sheet.main+xml",
                    "<workbook xmlns=\"" + Main + "\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                AddPart(package, "/xl/worksheets/sheet1.xml", "worksheet+xml",
                    "<worksheet xmlns=\"" + Main + "\"><dimension ref=\"A1\"/><sheetData><row r=\"1\" spans=\"1:1\"><c r=\"A1\" t=\"s\"><v>0</v></c></row></sheetData></worksheet>");
                AddPart(package, "/xl/sharedStrings.xml", "sharedStrings+xml",
                    "<sst xmlns=\"" + Main + "\"><si><t>\"TITLE\"</t></si></sst>");
                // The id rId1 must match the r:id of the sheet element, so that the workbook can
                // reach its sheet.
                workbook.CreateRelationship(new Uri("worksheets/sheet1.xml", UriKind.Relative), TargetMode.Internal,
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet", "rId1");
            }

            // The using block above has already closed the package, so rendering can open the file
            // again.
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => XlsxRenderer.RenderDocument(file, new DocumentDataSource()));

            Assert.EndsWith("is not held in this source.", error.Message);
        }

        private static PackagePart AddPart(Package package, string name, string contentType, string xml)
        {
            // CreatePart needs a relative part name together with the full content type.
            PackagePart part = package.CreatePart(new Uri(name, UriKind.Relative), ContentType + contentType);
            using (Stream stream = part.GetStream())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                stream.Write(bytes, 0, bytes.Length);
            }
            return part;
        }
    }
}
