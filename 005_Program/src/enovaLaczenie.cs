using System;
using System.Data;
using System.Data.SqlClient;
using SferaEnova;

namespace Program
{
    /// <summary>
    /// The bridge to enova through its add-on "Sfera Serwis GT2 dla enova": issues a contract's documents in
    /// the entity enovaPodmiot and warehouse enovaMagazynId as operator enovaOperator, and links them to the
    /// contract in nex_wyp_umowyFv.
    /// </summary>
    public class enovaLaczenie
    {
        public bool wypisane;
        private string polacz = AppSettingManager.PolaczenieSql();
        private Sesja sesja = new Sesja(Properties.Settings.Default.enovaPodmiot, Properties.Settings.Default.enovaOperator);

        /// <summary>Sets wypisane when enova holds a document of that type for the contract.</summary>
        public void sprawdz(string umo_nrpelny, string dok_typ)
        {
            wypisane = sesja.ZnajdzDokument(dok_typ, umo_nrpelny) != null;
        }

        /// <summary>
        /// Issues a document of type dok_typ from the contract's order (source type dok_typZrodla): the lines
        /// of its reservation, to its customer; zatwierdz "1" approves it.
        /// </summary>
        public void wypisz(string umof_id, string dok_typ, string dok_typZrodla, string zatwierdz)
        {
            SqlDataAdapter da = new SqlDataAdapter("select umo_nrpelny, umo_idkh, umo_idRez from nex_wyp_umowyFv inner join nex_wyp_umowy on umo_id=umof_idumowy where umof_id=@umof_id", polacz);
            da.SelectCommand.Parameters.AddWithValue("@umof_id", umof_id);
            DataTable umowa = new DataTable();
            da.Fill(umowa);
            Dokument dokument = sesja.NowyDokument(dok_typ, Properties.Settings.Default.enovaMagazynId);
            dokument.NumerObcy = umowa.Rows[0]["umo_nrpelny"].ToString();
            dokument.TypZrodla = dok_typZrodla;
            dokument.KontrahentId = Convert.ToInt32(umowa.Rows[0]["umo_idkh"]);
            foreach (DataRow pozycja in fv.pozycjeRezerwacji(polacz, umowa.Rows[0]["umo_idRez"].ToString()).Rows)
                dokument.DodajPozycje(pozycja["nazwa"].ToString(), Convert.ToDecimal(pozycja["ilosc"]), Convert.ToDecimal(pozycja["cena"]));
            dokument.Zatwierdzony = zatwierdz == "1";
            sesja.Zapisz(dokument);
        }

        /// <summary>
        /// Links the contract (umof_id) to its document of type dok_typ issued from dok_typZrodla: its id and
        /// number go to nex_wyp_umowyFv.
        /// </summary>
        public void aktualizuj(string umo_nrpelny, string dok_typZrodla, string umof_id, string dok_typ)
        {
            Dokument dokument = sesja.ZnajdzDokument(dok_typ, umo_nrpelny);
            if (dokument == null || dokument.TypZrodla != dok_typZrodla)
                return;
            SqlConnection conn = new SqlConnection(polacz);
            SqlCommand zapytanie = new SqlCommand("update nex_wyp_umowyFv set umof_idfv=@idfv, umof_fvnumerpelny=@numerPelny where umof_id=@umof_id", conn);
            zapytanie.Parameters.AddWithValue("@idfv", dokument.Id);
            zapytanie.Parameters.AddWithValue("@numerPelny", dokument.NumerPelny);
            zapytanie.Parameters.AddWithValue("@umof_id", umof_id);
            conn.Open();
            try { zapytanie.ExecuteNonQuery(); }
            finally { conn.Close(); }
        }
    }
}
