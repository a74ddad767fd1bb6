/*
 * Shows a print preview of one rental document. The caller sets rodzajWydruku and id before
 * showing the dialog. On load, the header and lines for id are read from SQL Server and formatted
 * as text lines in wiersze. A PrintDocument is then attached whose PrintPage draws the title and
 * those lines downward from the top margin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Program
{
    /// <summary>
    /// The print preview of document id (header and lines) under the title rodzajWydruku.
    /// </summary>
    public class Drukuj : PrintPreviewDialog
    {
        public string rodzajWydruku = "";
        public string id = "";
        /// <summary>The printed lines after the title.</summary>
        internal List<string> wiersze = new List<string>();

        protected override void OnLoad(EventArgs e)
        {
            Text = rodzajWydruku;
            Size = new Size(800, 900);
            string polacz = AppSettingManager.PolaczenieSql();
            // A left join keeps the document when it has no matching contractor; the buyer's name
            // then prints as empty.
            SqlDataAdapter da = new SqlDataAdapter("select dok_nrpelny, dok_dataWystawienia, dok_wartoscBrutto, dok_uwagi, kh_NazwaPelna from nex_wyp_dokumenty"
                + " left join nex_wyp__kontrahenci on kh_Id=dok_khid where dok_id=@id", polacz);
            da.SelectCommand.Parameters.AddWithValue("@id", id);
            DataTable naglowek = new DataTable();
            da.Fill(naglowek);
            da = new SqlDataAdapter("select dokp_lp, isnull(dokp_nazwa,tw_Nazwa) nazwa, dokp_ilosc, dokp_cenaBruttoPo from nex_wyp_dokumentyPozycje"
                + " left join nex_wyp__towary on tw_Id=dokp_twid where dokp_dokid=@id order by dokp_lp", polacz);
            da.SelectCommand.Parameters.AddWithValue("@id", id);
            DataTable pozycje = new DataTable();
            da.Fill(pozycje);
            // Normally one header row matches. Each matched row repeats every position line. With
            // no match, only the title is printed.
            foreach (DataRow dok in naglowek.Rows)
            {
                wiersze.Add("Numer: " + dok["dok_nrpelny"]);
                wiersze.Add("Data wystawienia: " + Convert.ToDateTime(dok["dok_dataWystawienia"]).ToString("yyyy-MM-dd"));
                wiersze.Add("Nabywca: " + dok["kh_NazwaPelna"]);
                wiersze.Add(dok["dok_uwagi"].ToString());
                wiersze.Add("");
                foreach (DataRow pozycja in pozycje.Rows)
                {
                    decimal ilosc = Convert.ToDecimal(pozycja["dokp_ilosc"]), cena = Convert.ToDecimal(pozycja["dokp_cenaBruttoPo"]);
                    // Example: quantity 2.5 and price 12.4 give "1. Name   2.5 x 12.40 = 31.00",
                    // with the current culture's separators.
                    wiersze.Add(pozycja["dokp_lp"] + ". " + pozycja["nazwa"] + "   " + ilosc.ToString("0.##") + " x " + cena.ToString("n2") + " = " + (ilosc * cena).ToString("n2"));
                }
                wiersze.Add("");
                wiersze.Add("Razem brutto: " + Convert.ToDecimal(dok["dok_wartoscBrutto"]).ToString("n2"));
            }
            PrintDocument wydruk = new PrintDocument();
            wydruk.DocumentName = rodzajWydruku;
            wydruk.PrintPage += wydruk_PrintPage;
            // The document must be assigned before base.OnLoad, so the dialog has something to
            // render when loading finishes.
            Document = wydruk;
            base.OnLoad(e);
        }

        private void wydruk_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The fonts are created and disposed on every page render; previewing and printing
            // each raise PrintPage.
            using (Font tytul = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold))
            using (Font tekst = new Font(FontFamily.GenericSansSerif, 10))
            {
                float y = e.MarginBounds.Top;
                e.Graphics.DrawString(rodzajWydruku, tytul, Brushes.Black, e.MarginBounds.Left, y);
                // Leaves a gap of twice the title font's height below the title.
                y += tytul.GetHeight(e.Graphics) * 2;
                foreach (string wiersz in wiersze)
                {
                    e.Graphics.DrawString(wiersz, tekst, Brushes.Black, e.MarginBounds.Left, y);
                    y += tekst.GetHeight(e.Graphics);
                }
            }
        }
    }
}
