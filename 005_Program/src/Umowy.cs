/*
 * Lists rental contracts with their document link rows, reservations, vehicles and contractors,
 * and issues an "other sale" document for the selected contract. The connection string read in the
 * constructor is shared by every query, and each query opens its own connection. Issuing first
 * rejects a link row that already has a document, then, when the contract's branch symbol differs
 * from the program's, demands a permission code and a confirmation. The document is then made
 * either through enova or through the fv form, whose new id is written back to the link row. The
 * grid is rebuilt from the database on load and after each issuing attempt that does not return
 * early.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Drawing;
namespace Program
{
    public partial class Umowy : Form
    {
        /// <summary>
        /// Other methods read cells by the query's column aliases (umof_id, umo_nrpelny, umo_nrroz,
        /// rez_id), so renaming an alias in the select breaks them.
        /// </summary>
        public DataGridView dgvUmowy;
        private string polacz;

        public Umowy()
        {
            InitializeComponent();
            // Read here so it is set before the Load handler runs its first query.
            polacz = AppSettingManager.PolaczenieSql();
        }

        private void Umowy_Load(object sender, EventArgs e)
        {
            // Nulls are enough because the refresh handler reads neither sender nor arguments.
            btOdswiez_Click(null, null);
        }

        /// <summary>
        /// Fills the contract list: each contract with its document link (umof_id), its reservation and
        /// vehicle, and the meter figures (nadLimit is the distance over the limit of the rental days).
        /// </summary>
        private void btOdswiez_Click(object sender, EventArgs e)
        {
            // The inner joins list a contract only when it has a link row and a reservation, once
            // per link row. The left joins keep rows without a vehicle or contractor. rez_godziny
            // 0 gives 'Doba', 2 gives 'm-c' and any other value 'Godz.'. Example: start 10000,
            // stop 10900, limit 200 and 3 days give licznikRoznica 900, limit 600 and nadLimit
            // 300. Under the limit, nadLimit is negative.
            SqlDataAdapter da = new SqlDataAdapter(
                @"select umo_nrpelny, umo_nrroz, umo_idkh, kh_nazwa, umof_id, umof_idfv, rez_id, poj_nrrej+' '+poj_marka+' '+poj_model pojazd"
                + @", case when rez_godziny=0 then 'Doba' when rez_godziny=2 then 'm-c' else 'Godz.' end jednostka, rez_cenabrutto, rez_dni, rez_rabat, rez_wyposazenieDolicz"
                + @", (rez_licznikStop-rez_licznikStart)-(rez_limit*rez_dni) nadLimit, rez_limit*rez_dni [limit], rez_licznikStop-rez_licznikStart licznikRoznica"
                + @", rez_licznikStart, rez_licznikStop, rez_limitcenabrutto, rez_paliwoZuzyte, rez_paliwoCena from nex_wyp_umowy"
                + @" inner join nex_wyp_umowyFv on umof_idumowy=umo_id inner join nex_wyp__rezerwacje on rez_id=umo_idRez"
                + @" left join nex_wyp_pojazdy on rez_pojazd=poj_id left join nex_wyp__kontrahenci on kh_Id=umo_idkh order by umo_id", polacz);
            DataTable dt = new DataTable();
            // The adapter opens and closes the connection itself during Fill.
            da.Fill(dt);
            // A new DataSource replaces all rows, so the current row is reset.
            dgvUmowy.DataSource = dt;
        }

        /// <summary>
        /// True, after telling the user, when the current contract has a document already.
        /// </summary>
        private bool czyFV()
        {
            // The number stored on the link row wins, with the linked document's own number as
            // fallback. A row comes back only when umof_idfv is set.
            SqlDataAdapter da = new SqlDataAdapter("select isnull(umof_fvnumerpelny, dok_nrpelny) from nex_wyp_umowyFv"
                + " left join nex_wyp_dokumenty on dok_id=umof_idfv where umof_id=@umof_id and umof_idfv is not null", polacz);
            da.SelectCommand.Parameters.AddWithValue("@umof_id", dgvUmowy.CurrentRow.Cells["umof_id"].FormattedValue.ToString());
            DataTable dt = new DataTable();
            da.Fill(dt);
            // No row means the link row has no document yet, so issuing may go on.
            if (dt.Rows.Count == 0)
                return false;
            MessageBox.Show("Do umowy " + dgvUmowy.CurrentRow.Cells["umo_nrpelny"].Value.ToString() + " wystawiono już dokument " + dt.Rows[0][0].ToString(), "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        /// <summary>
        /// Whether the program's user holds the permission code.
        /// </summary>
        private bool uprawnieniaOdczyt(string kod)
        {
            // The user is matched by the name in the program settings, and any count above zero
            // grants the code.
            SqlConnection conn = new SqlConnection(polacz);
            SqlCommand zapytanie = new SqlCommand("select count(*) from nex_wyp_uprawnienia where upr_uzytkownik=@uzytkownik and upr_kod=@kod", conn);
            zapytanie.Parameters.AddWithValue("@uzytkownik", Properties.Settings.Default.programUzytkownikNazwiskoImie);
            zapytanie.Parameters.AddWithValue("@kod", kod);
            conn.Open();
            // finally closes the connection even when the query throws.
            try { return Convert.ToInt32(zapytanie.ExecuteScalar()) > 0; }
            finally { conn.Close(); }
        }
        /// <summary>
        /// Issues an "other sale" document for the contract in the current row, either through
        /// enova or through the built-in sales form, then refreshes via btOdswiez_Click.
        /// </summary>
        private void tbtWypiszSI_Click(object sender, EventArgs e)
        {// Sprzedaż inna
            try
            {
                // Each early return below also skips the refresh at the end.
                if (dgvUmowy.CurrentRow.Index > -1)
                {
                    if (czyFV())
                        return;
                    // Another branch's contract is refused without permission 91107001. With it,
                    // the user must confirm, and No is the default button.
                    if (dgvUmowy.CurrentRow.Cells["umo_nrroz"].Value.ToString() != Properties.Settings.Default.ProgramSymbolZlec)
                    {
                        if (uprawnieniaOdczyt("91107001") == false)
                        {
                            MessageBox.Show("Uwaga wystawiasz Dokument z innego oddziału niż Umowa (" + dgvUmowy.CurrentRow.Cells["umo_nrroz"].Value.ToString() + ")" + "\r\n\r\nNie masz uprawnień do tej czynności. Zmień oddział", "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        if (MessageBox.Show("Uwaga wystawiasz Dokument z innego oddziału niż Umowa (" + dgvUmowy.CurrentRow.Cells["umo_nrroz"].Value.ToString() + ")" + "\r\n\r\nCzy kontynuować?", "Uwaga", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            return;
                    }
                    // Set before issuing, so the form's result stays OK even when a later step
                    // returns or fails.
                    DialogResult = DialogResult.OK;
                    // In any other cooperation mode nothing is issued and only the list is
                    // refreshed.
                    if (Properties.Settings.Default.programWspolpraca == "Tryb samodzielny VeldaniaNEX")
                    {
                        // enova is used only with a positive warehouse id and a non-blank entity.
                        // A non-numeric warehouse id throws, and the outer catch reports it.
                        if (Convert.ToInt16(Properties.Settings.Default.enovaMagazynId) > 0 && Properties.Settings.Default.enovaPodmiot.Trim() != "")
                        {
                            if (Properties.Settings.Default.enovaOperator == "")
                            { MessageBox.Show("Wypełnij operatora enova w ustawieniach."); return; }
                            try
                            {
                                string dok_typSI = "SI";
                                string dok_typZO = "ZO";
                                enovaLaczenie el = new enovaLaczenie();
                                // Checked by contract number. When a document is found the handler
                                // returns before issuing, and it does not refresh.
                                el.sprawdz(dgvUmowy.CurrentRow.Cells["umo_nrpelny"].Value.ToString(), dok_typSI);
                                if (el.wypisane) return;
                                // Issuing works from the link row id, and the update that follows
                                // passes both the contract number and that id.
                                el.wypisz(dgvUmowy.CurrentRow.Cells["umof_id"].Value.ToString(), dok_typSI, dok_typZO, "1");
                                el.aktualizuj(dgvUmowy.CurrentRow.Cells["umo_nrpelny"].Value.ToString(), dok_typZO, dgvUmowy.CurrentRow.Cells["umof_id"].Value.ToString(), dok_typSI);
                            }
                            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException) { MessageBox.Show("Doinstaluj bezpłatny dodatek: Sfera Serwis GT2 dla enova \r\ndostępny na stronie www produktu "); }
                            catch (Exception ex) { MessageBox.Show("Błąd: \r\n" + ex.Message); }
                        }
                        else
                        {
                            // The fv form gets the reservation id, the contract number and the
                            // saved window size, with type "19" and zUmowy set.
                            fv element = new fv();
                            element.zl_id = dgvUmowy.CurrentRow.Cells["rez_id"].Value.ToString();
                            element.zl_numer = dgvUmowy.CurrentRow.Cells["umo_nrpelny"].Value.ToString();
                            element.Size = Properties.Settings.Default.OknoSprzedazFV;
                            element.dok_typ = "19"; //sprzedaż inna
                            element.Text = "Inny";
                            element.lbDokument.Text = "Inny";
                            element.zUmowy = true;
                            element.ShowDialog();
                            if (element.DialogResult == DialogResult.OK)
                            {
                                try
                                {
                                    // The link row is updated only when the form produced a
                                    // document id.
                                    if (element.dok_id != "")
                                    {
                                        SqlConnection conn = new SqlConnection(polacz);
                                        conn.Open();
                                        try
                                        {
                                            // One batch may hold two statements. When
                                            // rezerwacjeStatusPoSprzedaz is positive, for example
                                            // 5, the reservation and every reservation whose
                                            // rez_idOjca points at it get status 5.
                                            string set = "update nex_wyp_umowyFv set umof_idfv=@dok_id"
                                                + "  where umof_id=@umof_id";
                                            if (Properties.Settings.Default.rezerwacjeStatusPoSprzedaz > 0)
                                            {
                                                set += " update [nex_wyp__rezerwacje] set [rez_status] = @rez_status where [rez_id]=@zl_id or [rez_idOjca] =@zl_id";
                                            }
                                            SqlCommand zapytanie = new SqlCommand(set, conn);
                                            zapytanie.Parameters.AddWithValue("@dok_id", element.dok_id);
                                            zapytanie.Parameters.AddWithValue("@umof_id", dgvUmowy.CurrentRow.Cells["umof_id"].FormattedValue.ToString());
                                            // This parameter is added even when the batch has no
                                            // second statement.
                                            zapytanie.Parameters.AddWithValue("@rez_status", Properties.Settings.Default.rezerwacjeStatusPoSprzedaz);
                                            zapytanie.Parameters.AddWithValue("@zl_id", element.zl_id);
                                            zapytanie.ExecuteNonQuery();
                                        }
                                        catch (Exception ex) { MessageBox.Show("Błąd powiązania dokumentu z umową: \r\n" + ex.Message); }
                                        // Reached after a failed update too, because the inner
                                        // catch only shows the message.
                                        conn.Close();
                                    }
                                }
                                catch { }
                                // Printing runs whenever the form returns OK, even if dok_id is
                                // empty or the link update failed (after its message).
                                if (Properties.Settings.Default.OknoSprzedazFVDrukujPoZapisie == true)
                                {
                                    // The print dialog gets the print kind and the new document
                                    // id.
                                    new Drukuj() { rodzajWydruku = "Sprzedaż - Sprzedaż inna", id = element.dok_id }.ShowDialog();
                                }
                            }
                        }
                    }
                }
                // Runs after both issuing paths and in other cooperation modes, so the grid shows
                // the new document link.
                btOdswiez_Click(null, null);
            }
            catch (Exception ex) { MessageBox.Show("Błąd: \r\n" + ex.Message); }
        }
    }
}
