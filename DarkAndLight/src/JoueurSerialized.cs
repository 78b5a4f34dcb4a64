/*
 * Holds one player's saved profile and statistics as public fields, with a public parameterless
 * constructor. That is the shape XML serialization needs to rebuild an instance.
 */
using System.Xml;
using System.Xml.Serialization;
namespace DarkAndLight{
     // Pour permettre d'avoir le Nom dans le Xml
    public class JoueurSerialized
    {
        // nouvelle sauvegarde
        public JoueurSerialized( string strNom, int NivSpirituelMax, int NivAtteintMax, int NbrVictoireHL, int NbrVictoireEL, int NbrPartieNulle, int NbrPartieResign, int NbrTotalPartie, int NbrChoixH, int NbrChoixG, int NbrChoixM)
        {
            // Each argument is copied into the matching field in parameter order, with no checks,
            // so the same profile is produced as by loading.
            Nom = strNom;
            NiveauSpirituelMax = NivSpirituelMax;
            NiveauAtteintMax = NivAtteintMax;

            NombreDeVictoireHorsLigne = NbrVictoireHL;
            NombreDeVictoireEnLigne = NbrVictoireEL;
            NombreDePartieNulle = NbrPartieNulle;
            NombreDePartieAbandonner = NbrPartieResign;
            NombreTotalDePartieJouer = NbrTotalPartie;
            NombreDeChoixHumain = NbrChoixH;
            NombreDeChoixGuerrier = NbrChoixG;
            NombreDeChoixMage = NbrChoixM;
        }
        // chargement de la sauvegarde
        public JoueurSerialized(){}

        public string Nom;

        public int NiveauSpirituelMax;
        public int NiveauAtteintMax;

        public int NombreDeVictoireHorsLigne;
        public int NombreDeVictoireEnLigne;
        public int NombreDePartieNulle;
        public int NombreDePartieAbandonner;
        public int NombreTotalDePartieJouer;

        public int NombreDeChoixHumain;
        public int NombreDeChoixGuerrier;
        public int NombreDeChoixMage;
	}
}
