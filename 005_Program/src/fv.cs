/*
 * Shows a reservation's lines in a read-only grid with their gross total, and on Zapisz writes
 * them as one document header in nex_wyp_dokumenty plus one row per line in
 * nex_wyp_dokumentyPozycje. The caller sets zl_id, zl_numer, dok_typ and zUmowy before showing the
 * form, and reads dok_id after it closes with OK. Lines are loaded only when zUmowy is true.
 * pozycjeRezerwacji is static, and enovaLaczenie.wypisz also uses it to build enova document
 * lines.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Program
{
    /// <summary>
    /// The program's own sales window: a document of type dok_typ from the lines of reservation zl_id
    /// (zUmowy: issued to contract zl_numer). Zapisz stores it and leaves its id in dok_id.
    /// </summary>
    public partial class fv : Form
    {
        /// <summary>
        /// Reservation id. It selects the lines to load and gives the customer (rez_idkh) of the
        /// saved document.
        /// </summary>
        public string zl_id = "";
        /// <summary>
        /// Contract number. It is shown on the form and stored in dok_uwagi, but only when zUmowy
        /// is true.
        /// </summary>
        public string zl_numer = "";
        /// <summary>
        /// "2010" saves the document with mnemonic ZK; any other value, including empty, saves it
        /// as SI.
        /// </summary>
        public string dok_typ = "";
        /// <summary>
        /// Stays empty until a save succeeds, then holds the new document's id as text.
        /// </summary>
        public string dok_id = "";
        public bool zUmowy;
        private string polacz = AppSettingManager.PolaczenieSql();
        /// <summary>
        /// Starts as an empty table with no columns, so with zUmowy false the grid is empty and the
        /// total is zero.
        /// </summary>
        private DataTable pozycje = new DataTable();

        public fv()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A reservation's lines as they are sold: a line billed by time (rezp_licz 1) is rezp_czas units
        /// at rezp_ilosc times the unit price.
        /// </summary>
        internal static DataTable pozycjeRezerwacji(string polacz, string rez_id)
        {
            // The left join keeps lines that have no goods record and falls back to rezp_nazwa for
            // their name. For example, rezp_licz 1 with rezp_czas 3, rezp_ilosc 2 and price 10
            // gives ilosc 3, cena 20 and wartosc 60. Any other rezp_licz with rezp_ilosc 2 gives
            // ilosc 2, cena 10 and wartosc 20.
            SqlDataAdapter da = new SqlDataAdapter(
                @"select rezp_lp lp, isnull(tw_Nazwa,rezp_nazwa) nazwa, case when rezp_licz=1 then rezp_czas else rezp_ilosc end ilosc"
                + @", case when rezp_licz=1 then rezp_ilosc*rezp_cenaBruttoPo else rezp_cenaBruttoPo end cena"
                + @", case when rezp_licz=1 then rezp_czas else rezp_ilosc end * case when rezp_licz=1 then rezp_ilosc*rezp_cenaBruttoPo else rezp_cenaBruttoPo end wartosc"
                + @", rezp_rodzaj, rezp_twid, rezp_vatid, rezp_vat from nex_wyp__rezerwacjePozycje left join nex_wyp__towary on tw_Id=rezp_twid"
                + @" where rezp_rezid=@rezId order by rezp_lp", polacz);
            da.SelectCommand.Parameters.AddWithValue("@rezId", rez_id);
            DataTable dt = new DataTable();
            da.Fill(dt);
            return dt;
        }

        private void fv_Load(object sender, EventArgs e)
        {
            if (zUmowy)
            {
                lbUmowa.Text = "do umowy nr: " + zl_numer;
                pozycje = pozycjeRezerwacji(polacz, zl_id);
            }
            dgvPozycje.DataSource = pozycje;
            // These columns are needed only for saving. The Contains check covers the empty
            // default table, which has none of them.
            foreach (string kolumna in new[] { "rezp_rodzaj", "rezp_twid", "rezp_vatid", "rezp_vat" })
                if (dgvPozycje.Columns.Contains(kolumna)) dgvPozycje.Columns[kolumna].Visible = false;
            // With no lines the total stays 0. It is formatted with two decimals in the current
            // culture.
            decimal razem = 0;
            foreach (DataRow pozycja in pozycje.Rows)
                razem += Convert.ToDecimal(pozycja["wartosc"]);
            lbRazem.Text = "Razem brutto: " + razem.ToString("n2");
        }

        /// <summary>
        /// Stores the document (type 2010 is a customer order "ZK", any other an other sale "SI") with its
        /// lines, the customer of the reservation, and closes with OK.
        /// </summary>
        private void btZapisz_Click(object sender, EventArgs e)
        {
            // Gross is the sum of wartosc. Net divides each line by rezp_vat, so wartosc 123 with
            // rezp_vat 1.23 adds 100.
            decimal brutto = 0, netto = 0;
            foreach (DataRow pozycja in pozycje.Rows)
            {
                brutto += Convert.ToDecimal(pozycja["wartosc"]);
                netto += Convert.ToDecimal(pozycja["wartosc"]) / Convert.ToDecimal(pozycja["rezp_vat"]);
            }
            SqlConnection conn = new SqlConnection(polacz);
            try
            {
                conn.Open();
                // The new id is one above the current maximum, or 1 when the table is empty.
                int id = Convert.ToInt32(new SqlCommand("select isnull(max(dok_id),0)+1 from nex_wyp_dokumenty", conn).ExecuteScalar());
                string mnem = dok_typ == "2010" ? "ZK" : "SI";
                // The customer comes from the reservation inside the insert itself. If no
                // reservation matches zl_id, the subquery yields null.
                SqlCommand zapytanie = new SqlCommand("insert into nex_wyp_dokumenty (dok_id, dok_typ, dok_mnem, dok_nrpelny, dok_khid, dok_dataWystawienia, dok_wartoscNetto, dok_wartoscBrutto, dok_uwagi)"
                    + " values (@dok_id, @dok_typ, @mnem, @nrpelny, (select rez_idkh from nex_wyp__rezerwacje where rez_id=@zl_id), getdate(), @netto, @brutto, @uwagi)", conn);
                zapytanie.Parameters.AddWithValue("@dok_id", id);
                zapytanie.Parameters.AddWithValue("@dok_typ", dok_typ);
                zapytanie.Parameters.AddWithValue("@mnem", mnem);
                // Builds the full number as mnemonic, space, id, slash and current year, e.g. "ZK
                // 15/" followed by the year.
                zapytanie.Parameters.AddWithValue("@nrpelny", mnem + " " + id + "/" + DateTime.Now.Year);
                zapytanie.Parameters.AddWithValue("@zl_id", zl_id);
                // Only net is rounded, to two decimals, after summing the unrounded per-line
                // quotients. Gross is stored as summed.
                zapytanie.Parameters.AddWithValue("@netto", Math.Round(netto, 2));
                zapytanie.Parameters.AddWithValue("@brutto", brutto);
                zapytanie.Parameters.AddWithValue("@uwagi", zUmowy ? "do umowy nr: " + zl_numer : "");
                zapytanie.ExecuteNonQuery();
                foreach (DataRow pozycja in pozycje.Rows)
                {
                    // An aggregate without GROUP BY always returns exactly one row, so each call
                    // inserts one line. Its id is one above the highest, counting lines inserted
                    // earlier in this loop on the same connection.
                    zapytanie = new SqlCommand("insert into nex_wyp_dokumentyPozycje (dokp_id, dokp_dokid, dokp_lp, dokp_rodzaj, dokp_nazwa, dokp_twid, dokp_vatid, dokp_ilosc, dokp_cenaBruttoPo)"
                        + " select isnull(max(dokp_id),0)+1, @dok_id, @lp, @rodzaj, @nazwa, @twid, @vatid, @ilosc, @cena from nex_wyp_dokumentyPozycje", conn);
                    zapytanie.Parameters.AddWithValue("@dok_id", id);
                    zapytanie.Parameters.AddWithValue("@lp", pozycja["lp"]);
                    zapytanie.Parameters.AddWithValue("@rodzaj", pozycja["rezp_rodzaj"]);
                    zapytanie.Parameters.AddWithValue("@nazwa", pozycja["nazwa"]);
                    zapytanie.Parameters.AddWithValue("@twid", pozycja["rezp_twid"]);
                    zapytanie.Parameters.AddWithValue("@vatid", pozycja["rezp_vatid"]);
                    zapytanie.Parameters.AddWithValue("@ilosc", pozycja["ilosc"]);
                    zapytanie.Parameters.AddWithValue("@cena", pozycja["cena"]);
                    zapytanie.ExecuteNonQuery();
                }
                // Set only after the header and every line have been inserted.
                dok_id = id.ToString();
            }
            catch (Exception ex)
            {
                // Returning here skips the OK result, so the form stays open and dok_id keeps its
                // previous value. The finally block still closes the connection.
                MessageBox.Show("Błąd zapisu dokumentu: \r\n" + ex.Message);
                return;
            }
            finally { conn.Close(); }
            // Reached only when the save succeeded. Setting DialogResult closes a modal form with
            // OK.
            DialogResult = DialogResult.OK;
        }
    }
}
