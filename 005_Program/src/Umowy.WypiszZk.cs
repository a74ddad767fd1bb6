/*
 * Turns the selected contract row into a customer order document and links that document back to
 * the contract. The handler stops when czyFV() is true. When the row's branch symbol differs from
 * the configured one, it also needs a permission check and a confirmation. In the standalone mode
 * it opens the fv window, then writes the returned document id into nex_wyp_umowyFv. In the GT
 * mode it drives the InsERT COM server: it builds positions from the grid row, the accessory
 * reservations, the reservation positions, the meter over-limit and the fuel, then shows the
 * document and stores its id and full number. Both paths read dgvUmowy.CurrentRow and connect
 * through the connection string polacz.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlClient;
using InsERT;
using System.Runtime.InteropServices;
using System.IO.Compression;

namespace Program
{
    public partial class Umowy : Form
	{
        /// <summary>
        /// Click handler for the order button. The mode is picked by the programWspolpraca setting,
        /// and the data for the document comes from columns of the current dgvUmowy row.
        /// </summary>
        private void tbtWypiszZk_Click(object sender, EventArgs e)
        {
            // Every failure inside this handler, including a missing current row, is shown by
            // the outer catch. The list is still refreshed only when the body runs to the end.
            try
            {

                // Every later step reads cells of this same current row, so the row the user
                // selected decides the whole document.
                if (dgvUmowy.CurrentRow.Index > -1)
                {
                    // When czyFV() returns true, the handler ends before any prompt, before
                    // DialogResult is set and before any document is created.
                    if (czyFV())
                    {
                        return;
                    }
                    // This is an exact, case-sensitive string comparison of the contract's branch
                    // symbol with ProgramSymbolZlec. For example "A" and "a" count as different
                    // branches.
                    if (dgvUmowy.CurrentRow.Cells["umo_nrroz"].Value.ToString() != Properties.Settings.Default.ProgramSymbolZlec)
                    {
                        // The permission code is passed as it stands. A false result blocks the
                        // cross-branch document completely, with no option to continue.
                        if (!uprawnieniaOdczyt("91107001"))
                        {
                            MessageBox.Show("Uwaga wystawiasz Dokument z innego oddziału niż Umowa (" + dgvUmowy.CurrentRow.Cells["umo_nrroz"].Value.ToString() + ")\r\n\r\nNie masz uprawnień do tej czynności. Zmień oddział", "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        // Button2 (No) is the default, so pressing Enter cancels the cross-branch
                        // document.
                        if (MessageBox.Show("Uwaga wystawiasz Dokument z innego oddziału niż Umowa (" + dgvUmowy.CurrentRow.Cells["umo_nrroz"].Value.ToString() + ")\r\n\r\nCzy kontynuować?", "Uwaga", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    // This is set before either path runs and stays OK even if creating the
                    // document fails later. If this form is shown modally, setting DialogResult
                    // closes it once the handler returns.
                    DialogResult = DialogResult.OK;

                    // The two mode checks are exact string comparisons. When the setting matches
                    // neither, no document is made, but the list is still refreshed.
                    if (Properties.Settings.Default.programWspolpraca == "Tryb samodzielny VeldaniaNEX")
                    {
                        // The fv window receives the reservation id (rez_id), the contract number,
                        // the document type code "2010" passed as it stands, and zUmowy set to
                        // true.
                        fv f = new fv();
                        f.zl_id = dgvUmowy.CurrentRow.Cells["rez_id"].Value.ToString();
                        f.zl_numer = dgvUmowy.CurrentRow.Cells["umo_nrpelny"].Value.ToString();
                        f.Size = Properties.Settings.Default.OknoSprzedazFV;
                        f.dok_typ = "2010";
                        f.Text = "Zamówienie od klienta";
                        f.lbDokument.Text = "Zamówienie od klienta";
                        f.zUmowy = true;
                        // This call blocks until the window closes. Only an OK result leads to
                        // linking and printing.
                        f.ShowDialog();
                        if (f.DialogResult == DialogResult.OK)
                        {
                            try
                            {
                                // A link is written only when the window produced a non-empty
                                // dok_id.
                                if (f.dok_id != "")
                                {
                                    SqlConnection polaczMax = new SqlConnection(polacz);
                                    polaczMax.Open();
                                    try
                                    {
                                        // The command is a batch. The first statement stores the
                                        // document id on the contract link row, and the optional
                                        // second statement changes reservation status in the same
                                        // call.
                                        string wyslijFv = "update nex_wyp_umowyFv set umof_idfv=@idfv  where umof_id=@umofId";
                                        // A setting of 0 or less skips the status change. For
                                        // example, with 3 the batch sets rez_status = 3 on the
                                        // reservation and on every row whose rez_idOjca equals it.
                                        if (Properties.Settings.Default.rezerwacjeStatusPoSprzedaz >0)
                                        {
                                            wyslijFv += " update [nex_wyp__rezerwacje] set [rez_status] = " + Properties.Settings.Default.rezerwacjeStatusPoSprzedaz + " where [rez_id]=@rezId or [rez_idOjca] =@rezId";
                                        }
                                        SqlCommand cmdMax = new SqlCommand(wyslijFv, polaczMax);
                                        cmdMax.Parameters.AddWithValue("@idfv", f.dok_id);
                                        // The contract-to-document link is stored in
                                        // nex_wyp_umowyFv by umof_id. If the update fails, its error
                                        // is shown and the order exists without a link.
                                        cmdMax.Parameters.AddWithValue("@umofId", dgvUmowy.CurrentRow.Cells["umof_id"].FormattedValue.ToString());
                                        // @rezId comes from f.zl_id, which was filled from the
                                        // row's rez_id above.
                                        cmdMax.Parameters.AddWithValue("@rezId", f.zl_id);
                                        cmdMax.ExecuteNonQuery();
                                    }
                                    catch (Exception ex) { MessageBox.Show("Błąd powiązania dokumentu z umową: \r\n" + ex.Message); }
                                    // A failed ExecuteNonQuery is caught by the inner catch, so
                                    // Close still runs. A failure in Open goes to the empty catch
                                    // below, and control moves on to printing.
                                    polaczMax.Close();
                                }
                            }
                            catch { }

                            // Printing is offered even if the link update failed (after its
                            // message), but only when the order window returned OK.
                            if (Properties.Settings.Default.OknoSprzedazFVDrukujPoZapisie)
                            {
                                // The print window gets the fixed report kind and f.dok_id, which
                                // is empty when the fv window produced no document id.
                                Drukuj dr = new Drukuj();
                                dr.rodzajWydruku = "Zamówienia - Zamówienie od klienta";
                                dr.id = f.dok_id;
                                dr.ShowDialog();
                            }
                        }
                    }

                    // This path creates the document through the InsERT COM objects.
                    if (Properties.Settings.Default.programWspolpraca == "Subiekt GT lub Rewizor GT")
                    {
                        Type InsERTServerType;
                        // The COM class is looked up by its fixed CLSID and created late-bound,
                        // then cast to InsERT.GT. If creation fails, the exception goes to the
                        // outer catch, because it happens before the inner try.
                        Guid InsERTServerClassGuid = new Guid("F8605331-7454-4A45-98DB-A69EBB3D2947");
                        InsERTServerType = Type.GetTypeFromCLSID(InsERTServerClassGuid);
                        InsERT.GT gt = (InsERT.GT)Activator.CreateInstance(InsERTServerType);
                        gt.Produkt = InsERT.ProduktEnum.gtaProduktSubiekt;
                        // Server and database come from AppSettingManager. When sqlLogowanie is
                        // exactly "True", Windows authentication is used. Otherwise the SQL user
                        // and password settings are used.
                        gt.Serwer = AppSettingManager.GetApplicationSettingActual("sqlSerwer");
                        gt.Baza = AppSettingManager.GetApplicationSettingActual("sqlBaza");
                        if (AppSettingManager.GetApplicationSettingActual("sqlLogowanie") == "True") { gt.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaWindows; }
                        else
                        {
                            gt.Uzytkownik = AppSettingManager.GetApplicationSettingActual("sqlUser");
                            gt.UzytkownikHaslo = AppSettingManager.GetApplicationSettingActual("sqlPass");
                        }
                        // The operator name and password come from the program's own user
                        // settings.
                        gt.Operator = Properties.Settings.Default.programUzytkownikNazwiskoImie;
                        gt.OperatorHaslo = Properties.Settings.Default.programUzytkownikHaslo;
                        InsERT.Subiekt sb = null;
                        try
                        {

                            // The two Uruchom argument pairs are passed as they stand, chosen by
                            // SubiektUruchamianie. From here on, the finally block ends the
                            // started session, whatever the outcome.
                            if (Properties.Settings.Default.SubiektUruchamianie)
                            { sb = (InsERT.Subiekt)gt.Uruchom(1, 3); }
                            else
                            { sb = (InsERT.Subiekt)gt.Uruchom(2, 4); }
                            InsERT.SuDokument dokument;
                            InsERT.SuPozycja pozycja;
                            // The connection is not opened here. SqlDataAdapter.Fill opens a
                            // closed connection and closes it again, and all three queries below
                            // depend on that.
                            SqlConnection polaczMax = new SqlConnection(polacz);
                            SqlCommand cmdMax = new SqlCommand("select * from sl_Magazyn where mag_Symbol = @magSymbol ", polaczMax);
                            cmdMax.Parameters.AddWithValue("@magSymbol", Properties.Settings.Default.SubiektMagazynSymbol);
                            SqlDataAdapter daMax = new SqlDataAdapter(cmdMax);
                            DataTable dtMax = new DataTable();
                            daMax.Fill(dtMax);
                            // An unknown warehouse symbol stops before any document is added. The
                            // finally block still calls Zakoncz.
                            if (dtMax.Rows.Count == 0)
                            {
                                MessageBox.Show("Brak magazynu \r\nW Serwisie GT wybrano magazyn którego nie ma w SubiekcieGT", "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            try
                            {
                                // The first column of the first matching row is taken as the
                                // warehouse id. A value that does not parse or does not fit Int16
                                // (above 32767) is ignored, and the session keeps its own
                                // warehouse.
                                sb.MagazynId = Convert.ToInt16(dtMax.Rows[0][0].ToString());
                            }
                            catch { }
                            // A new order document is added. Its customer comes from umo_idkh, and
                            // the contract number goes into its remarks.
                            dokument = (InsERT.SuDokument)sb.SuDokumentyManager.DodajZK();
                            dokument.KontrahentId = Convert.ToInt32(dgvUmowy.CurrentRow.Cells["umo_idkh"].Value.ToString());
                            // With this set to false the document is priced from gross prices,
                            // which is why every position below sets a gross price.
                            dokument.LiczonyOdCenNetto = false;
                            dokument.Uwagi = "do umowy nr: " + dgvUmowy.CurrentRow.Cells["umo_nrpelny"].Value.ToString();
                            // These values are parsed from the formatted cell text with the
                            // current culture. An empty or non-numeric cell throws, and the catch
                            // that shows "Błąd dodawania" handles it.
                            decimal ceb = Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_cenabrutto"].FormattedValue.ToString());
                            decimal cep = 0;
                            decimal ilosc = Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_dni"].FormattedValue.ToString());
                            decimal rab = Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_rabat"].FormattedValue.ToString());
                            string nazwa = "Wynajem " + dgvUmowy.CurrentRow.Cells["pojazd"].FormattedValue.ToString();
                            string opis = "";
                            // The service name is capped at 50 characters, and the full text then
                            // goes into the description. For example, "Wynajem " (8 chars) plus a
                            // 45-character vehicle text makes 53 characters: the name is cut to 50
                            // and the description keeps all 53.
                            if (nazwa.Length > 50)
                            {
                                nazwa = nazwa.Remove(50);
                                opis = "Wynajem " + dgvUmowy.CurrentRow.Cells["pojazd"].FormattedValue.ToString();
                            }
                            pozycja = dokument.Pozycje.DodajUslugeJednorazowa();
                            pozycja.UslJednNazwa = nazwa;
                            pozycja.Opis = opis;
                            pozycja.Jm = dgvUmowy.CurrentRow.Cells["jednostka"].FormattedValue.ToString();
                            pozycja.CenaBruttoPrzedRabatem = ceb;
                            pozycja.RabatProcent = rab;
                            pozycja.IloscJm = ilosc;
                            // With "osobno", each child reservation (rez_idOjca = this rez_id)
                            // becomes its own rental position. Any other value adds no accessory
                            // lines.
                            if (dgvUmowy.CurrentRow.Cells["rez_wyposazenieDolicz"].FormattedValue.ToString() == "osobno")
                            {
                                // The query picks the unit and the matching current gross unit
                                // price from rez_godziny: 0 gives Doba with the daily price, 2
                                // gives m-c with the monthly price, and any other value gives
                                // Godz. with the hourly price.
                                SqlDataAdapter daWyposazenie = new SqlDataAdapter(
                                @"select rez_paliwoCena/rez_vat rez_paliwoCenaNetto,rez_paliwoZuzyte, ((rez_licznikStop-rez_licznikStart)-(rez_limit*rez_dni)) nadLimit,rez_limit*rez_dni limit,rez_licznikStop-rez_licznikStart licznikRoznica ,rez_limitcenabrutto,rez_limitcenanetto , case when rez_godziny=0 then 'Doba' " +
                                @" when rez_godziny=2 then 'm-c' else 'Godz.' end Jednostka, case when rez_godziny=0 then rez_cenaBruttoDzienNow when rez_godziny=2 then rez_cenaBruttoMiesiacNow else rez_cenaBruttoGodzinaNow end cenaJednostkiBrutto,case when rez_godziny=0 then rez_cenaBruttoDzienNow " +
                                @" when rez_godziny=2 then rez_cenaBruttoMiesiacNow else rez_cenaBruttoGodzinaNow end /rez_vat cenaJednostkiNetto,poj_nrrej+' '+poj_marka+' '+poj_model pojazd,* from nex_wyp__rezerwacje " +
                                @" left join nex_wyp_umowy on rez_id=umo_idRez left join nex_wyp_pojazdy on rez_pojazd=poj_id  where rez_idOjca =@rezId order by rez_id", polaczMax);
                                daWyposazenie.SelectCommand.Parameters.AddWithValue("@rezId", dgvUmowy.CurrentRow.Cells["rez_id"].FormattedValue.ToString());
                                DataTable dtWyposazenie = new DataTable();
                                daWyposazenie.Fill(dtWyposazenie);
                                // The accessory rows are bound to dgvNaglowekWyposazenie and then
                                // read back through the grid's formatted cells, so the grid must
                                // expose the query's column names.
                                dgvNaglowekWyposazenie.DataSource = dtWyposazenie;

                                foreach (DataGridViewRow drw in dgvNaglowekWyposazenie.Rows)
                                {
                                    ceb = Convert.ToDecimal(drw.Cells["cenaJednostkiBrutto"].FormattedValue.ToString());
                                    ilosc = Convert.ToDecimal(drw.Cells["rez_dni"].FormattedValue.ToString());
                                    // Accessory lines carry no discount. Their quantity is the
                                    // child reservation's rez_dni, and their unit comes from the
                                    // query's Jednostka column.
                                    rab = 0;
                                    nazwa = "Wynajem " + drw.Cells["pojazd"].FormattedValue.ToString();
                                    opis = "";
                                    if (nazwa.Length > 50)
                                    {
                                        nazwa = nazwa.Remove(50);
                                        opis = "Wynajem " + drw.Cells["pojazd"].FormattedValue.ToString();
                                    }
                                    pozycja = dokument.Pozycje.DodajUslugeJednorazowa();
                                    pozycja.UslJednNazwa = nazwa;
                                    pozycja.Opis = opis;
                                    pozycja.Jm = drw.Cells["Jednostka"].FormattedValue.ToString();
                                    pozycja.CenaBruttoPrzedRabatem = ceb;
                                    pozycja.RabatProcent = rab;
                                    pozycja.IloscJm = ilosc;
                                }

                            }
                            // When rezp_licz = 1, a position is always a one-off service (tw_id
                            // 0). Its quantity is then rezp_czas and its unit price is
                            // rezp_ilosc*rezp_cenaBrutto. For example, ilosc 2, price 10 and czas
                            // 3 give a price of 20, a quantity of 3 and a gross value of 60. Other
                            // positions use the goods id, or 0 when no goods row joins. Rows
                            // without a matching VAT rate or reservation are dropped by the inner
                            // joins.
                            SqlDataAdapter daPozycje = new SqlDataAdapter(
                                @"select  case when rezp_licz=1 then 0 else isnull(tw_id,0) end tw_id
,case when rezp_licz=1 then 'J' else isnull(rezp_rodzaj,'J') end rezp_rodzaj
, case when rezp_licz=1 then 'Usługa jednorazowa' else isnull(tw_symbol,'Usługa jednorazowa') end symbol, isnull(tw_nazwa,rezp_nazwa) nazwa
,case when rezp_licz=1 then rezp_czas else rezp_ilosc end Ilosc 
,case when rez_godziny=1 then 'Godz.' when rez_godziny=2 then 'm-c' else 'Doba' end jm
,rezp_opisnasz + case when rezp_licz=1 then CHAR(13) + CHAR(10)+'cena za ' +convert(varchar(30), CONVERT(decimal(18,3),rezp_ilosc)) +' '+isnull(tw_JednMiary ,'Szt.')+' / jedn. rozl.: '+ case when rez_godziny=1 then 'Godzina' 
 when rez_godziny=2 then 'm-c' else 'Doba' end  else '' end  opisNasz
,case when rezp_licz=1 then rezp_ilosc*rezp_cenaBrutto else rezp_cenaBrutto end /rezp_vat cenaNetto
,case when rezp_licz=1 then rezp_ilosc*rezp_cenaBrutto else rezp_cenaBrutto end cenaBrutto
,rezp_rabat
,case when rezp_licz=1 then rezp_ilosc*rezp_cenaBruttoPo else rezp_cenaBruttoPo end /rezp_vat cenaNettoPo
,case when rezp_licz=1 then rezp_ilosc*rezp_cenaBruttoPo else rezp_cenaBruttoPo end cenaBruttoPo

,(case when rezp_licz=1 then rezp_czas else rezp_ilosc end * case when rezp_licz=1 then rezp_ilosc*rezp_cenaBruttoPo else rezp_cenaBruttoPo end) /rezp_vat wartoscNetto
,case when rezp_licz=1 then rezp_czas else rezp_ilosc end * case when rezp_licz=1 then rezp_ilosc*rezp_cenaBruttoPo else rezp_cenaBruttoPo end wartoscBrutto

,rezp_vat, vat_id, vat_symbol
,tw_opis
,rezp_opisUkryty
,rezp_mechanik
from nex_wyp__rezerwacjePozycje left join tw__Towar on rezp_twid=tw_id
inner join sl_StawkaVAT on vat_id=rezp_vatid
inner join nex_wyp__rezerwacje on rez_id = rezp_rezid
 where rezp_rezid=@rezId order by rezp_lp", polaczMax);
                            daPozycje.SelectCommand.Parameters.AddWithValue("@rezId", dgvUmowy.CurrentRow.Cells["rez_id"].FormattedValue.ToString());
                            // dtMax is reused for the position rows, because the warehouse row is
                            // no longer needed.
                            dtMax = new DataTable();
                            daPozycje.Fill(dtMax);
                            foreach (DataRow dr in dtMax.Rows)
                            {
                                // A tw_id of "0" becomes a one-off service with the name and unit
                                // from the query. Any other value adds the catalog item with that
                                // id.
                                if (dr["tw_id"].ToString() == "0")
                                {
                                    ceb = Convert.ToDecimal(dr["cenaBrutto"].ToString());
                                    cep = Convert.ToDecimal(dr["cenaBruttoPo"].ToString());
                                    ilosc = Convert.ToDecimal(dr["ilosc"].ToString());
                                    rab = Convert.ToDecimal(dr["rezp_rabat"].ToString());
                                    nazwa = dr["nazwa"].ToString();
                                    opis = dr["opisNasz"].ToString();
                                    // The VAT rate is set only for a non-zero vat_id. A parse
                                    // failure is ignored, and the position keeps its default rate.
                                    pozycja = dokument.Pozycje.DodajUslugeJednorazowa();
                                    try
                                    {
                                        if (Convert.ToInt64(dr["vat_id"].ToString()) != 0)
                                        {
                                            pozycja.VatId = Convert.ToInt64(dr["vat_id"].ToString());
                                        }
                                    }
                                    catch { }
                                    // Both the pre-discount and the post-discount gross prices are
                                    // set from the query, with quantity set between them.
                                    pozycja.UslJednNazwa = nazwa;
                                    pozycja.Opis = opis;
                                    pozycja.Jm = dr["jm"].ToString();
                                    pozycja.CenaBruttoPrzedRabatem = ceb;
                                    pozycja.IloscJm = ilosc;
                                    pozycja.CenaBruttoPoRabacie = cep;
                                }
                                else
                                {
                                    // This holds the numeric goods id, not a symbol text. The
                                    // catalog item supplies its own name and unit, so only the
                                    // description, prices and quantity are set here.
                                    int symbol = Convert.ToInt32(dr["tw_id"].ToString());
                                    ceb = Convert.ToDecimal(dr["cenaBrutto"].ToString());
                                    cep = Convert.ToDecimal(dr["cenaBruttoPo"].ToString());
                                    ilosc = Convert.ToDecimal(dr["ilosc"].ToString());
                                    rab = Convert.ToDecimal(dr["rezp_rabat"].ToString());
                                    opis = dr["opisNasz"].ToString();
                                    pozycja = dokument.Pozycje.Dodaj(symbol);
                                    try
                                    {
                                        if (Convert.ToInt64(dr["vat_id"].ToString()) != 0)
                                        {
                                            pozycja.VatId = Convert.ToInt64(dr["vat_id"].ToString());
                                        }
                                    }
                                    catch { }
                                    pozycja.Opis = opis;
                                    pozycja.CenaBruttoPrzedRabatem = ceb;
                                    pozycja.IloscJm = ilosc;
                                    pozycja.CenaBruttoPoRabacie = cep;
                                }

                            }
                            // An over-limit line is added only when the row's nadLimit is
                            // positive. nadLimit becomes the quantity, priced at
                            // rez_limitcenabrutto with no discount.
                            if (Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["nadLimit"].FormattedValue.ToString()) > 0)
                            {
                                ceb = Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_limitcenabrutto"].FormattedValue.ToString());
                                ilosc = Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["nadLimit"].FormattedValue.ToString());
                                rab = 0;
                                nazwa = "Nadlimit licznika";
                                // Meter values are shown with one decimal place in the current
                                // culture. For example, 1234.56 appears as 1234.6 with that
                                // culture's separators.
                                opis = "Licznik od: " + Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_licznikStart"].FormattedValue.ToString()).ToString("n1");
                                opis += " do: " + Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_licznikStop"].FormattedValue.ToString()).ToString("n1");
                                opis += " różnica: " + Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["licznikRoznica"].FormattedValue.ToString()).ToString("n1");
                                opis += " limit: " + Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["limit"].FormattedValue.ToString()).ToString("n1");
                                pozycja = dokument.Pozycje.DodajUslugeJednorazowa();
                                pozycja.UslJednNazwa = nazwa;
                                pozycja.Opis = opis;
                                pozycja.Jm = "szt.";
                                pozycja.CenaBruttoPrzedRabatem = ceb;
                                pozycja.RabatProcent = rab;
                                pozycja.IloscJm = ilosc;
                            }
                            // A fuel line is added only for positive fuel used. Its quantity in
                            // litres is rez_paliwoZuzyte and its gross unit price is
                            // rez_paliwoCena.
                            if (Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_paliwoZuzyte"].FormattedValue.ToString()) > 0)
                            {
                                ceb = Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_paliwoCena"].FormattedValue.ToString());
                                ilosc = Convert.ToDecimal(dgvUmowy.CurrentRow.Cells["rez_paliwoZuzyte"].FormattedValue.ToString());
                                rab = 0;
                                nazwa = "Paliwo zużyte";
                                opis = "";
                                pozycja = dokument.Pozycje.DodajUslugeJednorazowa();
                                pozycja.UslJednNazwa = nazwa;
                                pozycja.Opis = opis;
                                pozycja.Jm = "L.";
                                pozycja.CenaBruttoPrzedRabatem = ceb;
                                pozycja.RabatProcent = rab;
                                pozycja.IloscJm = ilosc;
                            }
                            // The program's main window is hidden and the document is shown to the
                            // user. The linking step runs only after Wyswietl returns.
                            sb.Okno.Widoczne = false;
                            dokument.Wyswietl(true);


                            try
                            {
                                // The link is written only when the document has a non-empty full
                                // number.
                                if (dokument.NumerPelny != "")
                                {
                                    SqlConnection polaczMax1 = new SqlConnection(polacz);
                                    polaczMax1.Open();
                                    try
                                    {
                                        // Unlike the standalone path, this path stores both the
                                        // document id and its full number on the link row, with
                                        // the same optional status batch.
                                        string wyslijFv = "update nex_wyp_umowyFv set umof_idfv=@idfv, umof_fvnumerpelny=@numerPelny where umof_id=@umofId";
                                        if (Properties.Settings.Default.rezerwacjeStatusPoSprzedaz > 0)
                                        {
                                            wyslijFv += " update [nex_wyp__rezerwacje] set [rez_status] = " + Properties.Settings.Default.rezerwacjeStatusPoSprzedaz + " where [rez_id]=@rezId or [rez_idOjca] =@rezId";
                                        }
                                        SqlCommand cmdMax1 = new SqlCommand(wyslijFv, polaczMax1);
                                        // Identyfikator and NumerPelny are converted to strings
                                        // for the parameters. The umof_id and rez_id values come
                                        // from the current contract row.
                                        cmdMax1.Parameters.AddWithValue("@idfv", Convert.ToString(dokument.Identyfikator));
                                        cmdMax1.Parameters.AddWithValue("@numerPelny", Convert.ToString((object)dokument.NumerPelny));
                                        cmdMax1.Parameters.AddWithValue("@umofId", dgvUmowy.CurrentRow.Cells["umof_id"].FormattedValue.ToString());
                                        cmdMax1.Parameters.AddWithValue("@rezId", dgvUmowy.CurrentRow.Cells["rez_id"].FormattedValue.ToString());
                                        cmdMax1.ExecuteNonQuery();
                                    }
                                    catch (Exception ex) { MessageBox.Show("Błąd powiązania dokumentu z umową: \r\n" + ex.Message); }
                                    // An error in the update itself is shown by the inner catch,
                                    // and Close still runs. An error in Open is dropped by the
                                    // empty catch below.
                                    polaczMax1.Close();
                                }
                            }
                            catch { }
                            // The document object is closed before the finally block ends the
                            // session.
                            dokument.Zamknij();
                        }
                        catch (Exception ex)
                        {
                            // Errors while building the document are shown here and not passed on,
                            // so the list refresh after this block still runs.
                            MessageBox.Show("Błąd dodawania: \r\n" + ex.Message);
                        }
                        finally
                        {
                            if (sb != null)
                            {
                                // The session is ended only if Uruchom returned an object. A
                                // failure inside Uruchom leaves sb null.
                                sb.Zakoncz();
                            }
                        }
                    }
                }
                // Refreshes the contract list. Early returns skip this, and so does any exception
                // shown by the outer catch.
                btOdswiez_Click(null, null);
            }
            catch (Exception ex) { MessageBox.Show("Błąd: \r\n" + ex.Message); }
        }
    }
}
