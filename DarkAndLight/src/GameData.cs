/*
 * Builds the whole card catalogue from XML content and derives from it the decks and opponent data
 * a match needs. The static constructor fills fixed balance tables and loads the deck libraries,
 * which are arrays of card names. The instance constructor loads each card record and creates the
 * card class named by its type string. It then fills the master list, several per-category lists
 * sorted by name, and the lookup set allCards. Deck libraries are resolved by name against
 * allCards to build the static light, dark and tutorial decks, and each opponent's library is kept
 * by enemy name. ChoisirDeckHumain and ChoisirDeckNonHumain then hand decks out, and any unknown
 * type or unresolved name throws an Exception.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using MyDataTypes;
using XELibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace DarkAndLight
{
    // Contient les cartes du jeu ainsi que les paquets de mytho
    public class GameData
    {

        /// <summary>
        /// Kept only so ChoisirDeckNonHumain can read the deck size limit from the game parameters.
        /// </summary>
        private Jeu jeu;
        
        public  List<Carte> cartes;
        /// <summary>
        /// Contains only the hero records, because it is copied from cartes before spells, objects,
        /// places and allies are added. It is then sorted by name.
        /// </summary>
        public List<Carte> cartesSansAD;
        public  List<Carte> cartesAnges;
        public  List<Carte> cartesDemons;
        public  List<Carte> cartesObjets;
        public  List<Carte> cartesSortileges;
        /// <summary>
        /// These static decks are reassigned by every GameData instance, so the instance built last
        /// decides their contents.
        /// </summary>
        public static List<Carte> deckLight;
        public static List<Carte> deckLight2;
        public static List<Carte> deckDark;
        public static List<Carte> deckDark2;
        public  List<Carte> deckHumain;
        public  List<Carte> deckHumain2;
        public List<enemyMenu> enemyDarkList;
        public List<enemyMenu> enemyLightList;
        public enemyMenu EnemyTuto;
        public List<Carte> deckTuto;
        public List<bonusMenu> bonusList;
        public EnsembleDeCarte allCards;
        

        public static deckBiblio[] deckLightBiblio;
        public static deckBiblio[] deckLightBiblio2;
        public static deckBiblio[] deckDarkBiblio;
        public static deckBiblio[] deckDarkBiblio2;
        public static deckBiblio[] deckDarkTutoBiblio;
        /// <summary>
        /// Maps each enemy name to that enemy's card-name library, which is loaded from an asset of
        /// the same name.
        /// </summary>
        private Dictionary<string, deckBiblio[]> allOpponents;
        public static CardData[] cardData;
        /// <summary>
        /// Fixed at 200 slots. Nothing here fills them.
        /// </summary>
        public static JoueurSerialized[] joueurSerialized = new JoueurSerialized[200];
        public static CardDataSort[] cardDataSort;
        public static CardData cardDataBase = new CardData { myth = "MODERNE", name = "SORT"};

        // Combattant attaque physique, combin de fois lancer le d10 du personnage physique pour blesse l'adversaire
        public static int[] combattantAttaquePhysique = new int[3];
        // Combin montant l'xp gagner si le mago attaque spiritue
        public static int[] XPAttaqueSpirituel = new int[3];
        // Combin d'xp l'adversaire perd s'il nous attaque physiquement
        public static int[] XPAttaquePhysique = new int[3];
        // Combin d'xp requi pour level up en fonction des niveaux des héro
        public static int[] XPLevel = new int[8];
        // Combin de vie max en fonction du level
        public static int[] PointVieMaxLevel = new int[8];
        // Combin d'xp lose par le combatant quand il active ou defausse une carte
        public static int[] DiminuationXP = new int[8];
        // Combin d'xp gagner par le combatant quand le magos attaque un enemy physique
        public static int[] AugmentationMana = new int[3];
        // Pointe de vie du vainqueur d'un combat physique
        public static int[] AugmentationVie = new int[3];
        // combin d'xp gagner pour le combatant d'une bataille en fin du tour
        public static int XPtour = 1;
        public static int NombreEnemiesCompagne = 5;
        public static int XPParTour = 10;

        #region Constructor
        /// <summary>
        /// This runs before the first use of GameData. It reads GameScreen.ScreenManager, so the
        /// screen manager must already be set up by then.
        /// </summary>
        static GameData()
        {
            combattantAttaquePhysique[0] = 3;
            combattantAttaquePhysique[1] = 2;
            combattantAttaquePhysique[2] = 1;

            XPAttaqueSpirituel[0] = 2;
            XPAttaqueSpirituel[1] = 3;
            XPAttaqueSpirituel[2] = 4;

            XPAttaquePhysique[0] = 3;
            XPAttaquePhysique[1] = 2;
            XPAttaquePhysique[2] = 1;

            AugmentationMana[0] = 2;
            AugmentationMana[1] = 3;
            AugmentationMana[2] = 4;

            AugmentationVie[0] = 3;
            AugmentationVie[1] = 2;
            AugmentationVie[2] = 2;

            // Each entry is the experience required at one of eight levels, for example 100 at
            // index 2. Any index from 8 upwards is out of range.
            XPLevel[0] = 50;
            XPLevel[1] = 75;
            XPLevel[2] = 100;
            XPLevel[3] = 125;
            XPLevel[4] = 150;
            XPLevel[5] = 175;
            XPLevel[6] = 200;
            XPLevel[7] = 250; // IMPOSSIBLE POUR LE MOMENT

            PointVieMaxLevel[0] = 15;
            PointVieMaxLevel[1] = 20;
            PointVieMaxLevel[2] = 25;
            PointVieMaxLevel[3] = 30;
            PointVieMaxLevel[4] = 35;
            PointVieMaxLevel[5] = 40;
            PointVieMaxLevel[6] = 45;
            PointVieMaxLevel[7] = 50; // IMPOSSIBLE POUR LE MOMENT

            DiminuationXP[0] = 10;
            DiminuationXP[1] = 20;
            DiminuationXP[2] = 30;
            DiminuationXP[3] = 40;
            DiminuationXP[4] = 50;
            DiminuationXP[5] = 60;
            DiminuationXP[6] = 70;
            DiminuationXP[7] = 100;

            // Only the name libraries are loaded here. Turning them into cards needs allCards,
            // which exists only after the instance constructor has loaded every card.
            ContentManager content = new ContentManager(GameScreen.ScreenManager.Game.Services, "Content");
            deckLightBiblio = content.Load<deckBiblio[]>("XML/deckLight");
            deckLightBiblio2 = content.Load<deckBiblio[]>("XML/deckLight2");
            deckDarkBiblio = content.Load<deckBiblio[]>("XML/deckDark");
            deckDarkBiblio2 = content.Load<deckBiblio[]>("XML/deckDark2");
            deckDarkTutoBiblio = content.Load<deckBiblio[]>("XML/deckTuto");

        }
        #endregion
        
        #region Méthodes
        
        /// <summary>
        /// The order of steps matters. Heroes and spells are loaded first, then allCards is built,
        /// then allies are added and favor actions attached, and only after that are the decks
        /// resolved from allCards.
        /// </summary>
        public GameData(Jeu leJeu) : base()
        {
            jeu = leJeu;

            // The capacities only reserve room. The lists still grow past them if more records are
            // loaded.
            cartes = new List<Carte>(5000);
            cartesSansAD = new List<Carte>(5000);
            cartesAnges = new List<Carte>(500);
            cartesDemons = new List<Carte>(500);
            cartesObjets = new List<Carte>(500);
            cartesSortileges = new List<Carte>(500);
	 
	 
            ContentManager content = new ContentManager(GameScreen.ScreenManager.Game.Services, "Content");
            cardData = content.Load<CardData[]>("XML/hero");
            
                // Each hero record becomes the subclass named by its type. A record with any other
                // type stops construction with an exception.
                foreach (CardData cd in cardData)
                {	
                    switch(cd.type)
                    {	
                        case "DIEU":
                            cartes.Add(new Dieu(cd));
                            break;
                        case "ANGE":
                            cartes.Add(new Ange(cd));
                            break;
                        case "DEMON":
                            cartes.Add(new Demon(cd));
                            break;
                        case "ESPRIT":
                            cartes.Add(new Esprit(cd));
                            break;
                        case "ETREVIVANT":
                            cartes.Add(new Etre_Vivant(cd));
                            break;
                        case "HYBRIDE":
                            cartes.Add(new Hybride(cd));
                            break;
                        default :
                            throw new Exception("Cartes ne possédant pas de type");

                    }
                }
            foreach(Carte laCarte in cartes)
            {
                cartesSansAD.Add(laCarte);
            }
            // The comparer puts cards with a null Name first and orders the rest with string
            // CompareTo. The same comparer is used for each sorted list below.
            cartesSansAD.Sort(
                delegate(Carte x, Carte y)
                {
                    if (x.Name == null && y.Name == null) return 0;
                    else if (x.Name == null) return -1;
                    else if (y.Name == null) return 1;
                    else return x.Name.CompareTo(y.Name);
                }
            );

            // Spell records are stored in the static cardDataSort, which CreerCarte searches
            // later.
            cardDataSort = content.Load<CardDataSort[]>("XML/sorts");      
            foreach (CardDataSort cd in cardDataSort)
            {	
                switch(cd.type)
                {	
                    case "CEREMONIE":
                        cartes.Add(new Ceremonie(cd));
                        // A ceremony goes into cartes as a Ceremonie, while cartesSortileges
                        // receives a separate Sort object built from the same record.
                        cartesSortileges.Add(new Sort(cd));
                        break;
                    case "SORT":
                        cartes.Add(new Sort(cd));
                        cartesSortileges.Add(new Sort(cd));
                        break;
                    case "OBJET":
                        cartes.Add(new Objet(cd));
                        cartesObjets.Add(new Objet(cd));
                        break;
                    case "LIEU":
                        // Places go only into cartes and have no category list of their own.
                        cartes.Add(new Lieu(cd));
                        break;
                    default :
                        throw new Exception("Cartes ne possédant pas de type");

                }
            }
            
            
            
            cartesSortileges.Sort(
                delegate(Carte x, Carte y)
                {
                    if (x.Name == null && y.Name == null) return 0;
                    else if (x.Name == null) return -1;
                    else if (y.Name == null) return 1;
                    else return x.Name.CompareTo(y.Name);
                }
            );
            
            cartesObjets.Sort(
                delegate(Carte x, Carte y)
                {
                    if (x.Name == null && y.Name == null) return 0;
                    else if (x.Name == null) return -1;
                    else if (y.Name == null) return 1;
                    else return x.Name.CompareTo(y.Name);
                }
            );

            // allCards is a snapshot of cartes at this point, heroes and spells only. Allies are
            // added to it explicitly below because later additions to cartes do not reach it.
            allCards = new EnsembleDeCarte(cartes.ToArray());
                 
		     CardData[] cardDataAnge = content.Load<CardData[]>("XML/angesAllies");
                foreach (CardData cd in cardDataAnge)
                {	
                    switch(cd.type)
                    {	
                    case "ANGE":
				// Each allied angel is built twice. One object goes to cartesAnges and a different
				// one to cartes, and allCards receives the cartesAnges object.
				cartesAnges.Add(new Ange(cd));
				cartes.Add(new Ange(cd));
                        break;
                    
                    default :
                        throw new  Exception("Cartes dont le type n'est pas un ange");

                    }
                }
               
                // Angels are added to allCards before cartesAnges is sorted, so they go in file
                // order. Demons are sorted first and so go in name order.
                foreach(var exemple in cartesAnges) allCards.Add(exemple);
                cardDataAnge = content.Load<CardData[]>("XML/demonsAllies");    
                foreach (CardData cd in cardDataAnge)
                {	
                    switch(cd.type)
                    {	
                    case "DEMON":
                        cartesDemons.Add(new Demon(cd));
                        cartes.Add(new Demon(cd));
                        break;
                      
                    default :
                        throw new  Exception("Cartes dont le type n'est pas un démon");
 
                    }
                }  
                
                 cartesAnges.Sort(
                delegate(Carte x, Carte y)
                {
                    if (x.Name == null && y.Name == null) return 0;
                    else if (x.Name == null) return -1;
                    else if (y.Name == null) return 1;
                    else return x.Name.CompareTo(y.Name);
                }
                 );
                 cartesDemons.Sort(
                delegate(Carte x, Carte y)
                {
                    if (x.Name == null && y.Name == null) return 0;
                    else if (x.Name == null) return -1;
                    else if (y.Name == null) return 1;
                    else return x.Name.CompareTo(y.Name);
                }
                 );
                 foreach (var exemple in cartesDemons) allCards.Add(exemple);

            // Each of these names must resolve in allCards to a Carte_Vivant. Otherwise the cast
            // or the AddFavorAction call fails and construction stops.
            Carte_Vivant carteFaveur = (Carte_Vivant)allCards.isPresent("Zazavavindrano #1");
            carteFaveur.AddFavorAction(Sort.AugmenterPointDeManaDeDeux);

            carteFaveur = (Carte_Vivant)allCards.isPresent("Zazavavindrano #2");
            carteFaveur.AddFavorAction(Sort.AugmenterPointDeVieManaUn);
            carteFaveur = (Carte_Vivant)allCards.isPresent("Zazavavindrano #3");
            carteFaveur.AddFavorAction(Sort.AugmenterPointDeVieDeDeux);
           
            carteFaveur = (Carte_Vivant)allCards.isPresent("Ishtar");
            carteFaveur.AddFavorAction(Sort.AugmenterPointsAttaqueTous);
            carteFaveur = (Carte_Vivant)allCards.isPresent("L'ange déchu");
            carteFaveur.AddFavorAction(Sort.ReduireAZero);
            carteFaveur = (Carte_Vivant)allCards.isPresent("Abaddon le destructeur");
            carteFaveur.AddFavorAction(Sort.DetruireAlliesAdvaInf4);
            carteFaveur = (Carte_Vivant)allCards.isPresent("Gabriel");
            carteFaveur.AddFavorAction(Sort.RestaurerVie);
            

                    // ------------- CHARGEMENT DES BONUS -----------
            bonus[] bonusTab = content.Load<bonus[]>("XML/bonus");
            // Every bonus and enemy record is wrapped in its menu object, in the order it appears
            // in the file.
            bonusList = new List<bonusMenu>();
            foreach (bonus theBonus in bonusTab)
            {
                bonusList.Add(new bonusMenu(theBonus));
            }
            

                    // ------------- CHARGEMENT DES ENEMY -----------
            enemy[] enemyDarkTab = content.Load<enemy[]>("XML/enemyDark");
            enemyDarkList = new List<enemyMenu>();
            foreach (enemy theEnemy in enemyDarkTab)
            {
                enemyDarkList.Add(new enemyMenu(theEnemy));
            }
            

            enemy[] enemyLightTab = content.Load<enemy[]>("XML/enemyLight");
            enemyLightList = new List<enemyMenu>();
            foreach (enemy theEnemy in enemyLightTab)
            {
                enemyLightList.Add(new enemyMenu(theEnemy));
            }

            // Chargement du Deck du tuto Dark
            deckTuto = new List<Carte>();
            // The tutorial deck is resolved through the static helper against allCards, because it
            // is stored apart from the opponent dictionary.
            getDeckFromBiblioExt(deckDarkTutoBiblio, deckTuto, allCards);

            // Chargement de L'enemy Tuto 
            enemy[] enemyTutoTab = content.Load<enemy[]>("XML/enemyDarkTuto");
            // Only the first record of the tutorial enemy file is used. An empty file makes this
            // index fail.
            EnemyTuto = new enemyMenu(enemyTutoTab[0]);

            //chargement de la totalité des decks adverses
            allOpponents = new Dictionary<string, deckBiblio[]>(50);
            foreach (enemy item in enemyLightTab)
            {
                allOpponents.Add(item.name, content.Load<deckBiblio[]>("XML/" + item.name));
            }
            foreach (enemy item in enemyDarkTab)
            {
                allOpponents.Add(item.name, content.Load<deckBiblio[]>("XML/" + item.name));
            }
            
            // Ajout du tuto dans le dictionnaire
            allOpponents.Add(EnemyTuto.theEnemy.name, content.Load<deckBiblio[]>("XML/" + EnemyTuto.theEnemy.name));

            
            // New lists replace the static decks, so a deck handed out earlier by
            // ChoisirDeckHumain keeps its old contents.
            deckLight = new List<Carte>();
            deckLight2 = new List<Carte>();
            deckDark = new List<Carte>();
            deckDark2 = new List<Carte>();
            getDeckFromBiblioExt(deckLightBiblio,deckLight, allCards);
            getDeckFromBiblioExt(deckLightBiblio2,deckLight2, allCards);
            getDeckFromBiblioExt(deckDarkBiblio,deckDark, allCards);
            getDeckFromBiblioExt(deckDarkBiblio2,deckDark2, allCards);
        }
        
        //crée une collection de Cartes correspondant aux bibliothèques
        private void getDeckFromBiblio(deckBiblio[] deckBiblioTabVar, List<Carte> lstCartesVar)
        {
            // Adds one card per library entry, in library order. A name listed twice is looked up
            // twice, and an unknown name stops the whole deck with an exception.
            foreach (deckBiblio biblio in deckBiblioTabVar)
            {
                lstCartesVar.Add(CreerCarte2(biblio.name));
            }
        }

// Crée une carte, retourne Le bon type de carte, en fonction du type de carte passé en paramètre
        private Carte CreerCarte(string strVar)
        {
            
            // The lookup is done by card name. Everything after the first '|' in a record name is
            // ignored, so a record named "A|B" matches the name "A".
            foreach (CardData cd in cardData)
            {	String chaine = cd.name;
                string[] sep = chaine.Split('|');
                chaine = sep[0];
                if (chaine == strVar) 
                {
			         
                    // These four types leave the switch without returning, so the search goes on.
                    // They are looked for in the spell records instead.
                    switch(cd.type)
                    {	
                        case "OBJET":
                            break;
        
                        case "LIEU":
                            break;
        
                        case "SORT":
                            break;
        
                        case "CEREMONIE":
                            break;

                        case "DIEU":
                            return new Dieu(cd);
        
                        case "ANGE":
                            return new Ange(cd);
        
                        case "DEMON":
                            return new Demon(cd);
        
                        case "ESPRIT":
                            return new Esprit(cd);
                        
                        case "ETREVIVANT":
                           return  new Etre_Vivant(cd);
                        
                        case "HYBRIDE":
                            return new Hybride(cd);
                        
                        default :
				            throw new Exception("GameData - Type de carte inexistant : "+ strVar);
                    }
				}
                
            }
            
            // Spell records with a type outside these four also fall through, so the search ends
            // in the exception below.
            foreach (CardDataSort cd in cardDataSort)
            {	String chaine = cd.name;
                string[] sep = chaine.Split('|');
                chaine = sep[0];
                if (chaine == strVar) 
                {
			         
                    switch(cd.type)
                    {	
                        case "OBJET":
                            return new Objet(cd);
        
                        case "LIEU":
                            return new Lieu(cd);
        
                        case "CEREMONIE":
                            return new Ceremonie(cd);
        
                        case "SORT":
                            return new Sort(cd);
                    }
				}
                
            }      
            throw new Exception("Carte introuvable : "+ strVar);
        }

        //cas destiné à remplacer les fonctions ci-dessus par appel depuis l'ensemble complet de toutes les cartes
        private Carte CreerCarte2(string strVar)
        {
            // Unlike CreerCarte, this looks the card up in the already-built allCards rather than
            // in the raw records, so favor actions attached in the constructor are found on the
            // result.
            Carte laCarte = allCards.isPresent(strVar);
            if (laCarte != null)
             	return laCarte;   
           
            throw new Exception("Carte introuvable : "+ strVar);
        }

        /// <summary>
        /// The static form takes the card set as a parameter, so it can run before or outside a
        /// particular GameData instance, as the constructor does for the tutorial and side decks.
        /// </summary>
        public static void getDeckFromBiblioExt(deckBiblio[] deckBiblioTabVar, List<Carte> lstCartesVar, EnsembleDeCarte ensCartesVar)
        {
            foreach (deckBiblio biblio in deckBiblioTabVar)
            {
                lstCartesVar.Add(CreerCarte2Ext(biblio.name, ensCartesVar));
            }
        }

        public static Carte CreerCarte2Ext(string strVar, EnsembleDeCarte ensCarteVar)
        {
            Carte laCarte = ensCarteVar.isPresent(strVar);
            if (laCarte != null)
            	return laCarte;
               
            
            throw new Exception("Carte introuvable : "+ strVar);
        }

        // Choisit le Deck du Joueur
        public void ChoisirDeckHumain(Type_Equipe type_Equipe)
        {
            // deckHumain and deckHumain2 refer to the same list objects as the static side decks
            // rather than to new lists.
            switch(type_Equipe)
            {	
                case Type_Equipe.Dark:
                    deckHumain = deckDark;
                    deckHumain2 = deckDark2;
                    break;
    
                // Any team value other than Dark gets the light decks.
                default:
                    deckHumain = deckLight;
                    deckHumain2 = deckLight2;
                    break;
            }
        }

        // Allocation du Deck de l'Equipe Non Humain
        public List<Carte> ChoisirDeckNonHumain(enemy enemyVar)
        {
            deckBiblio[] bibliotheque;
            List<Carte> deckNonHumainVar;

            // An enemy whose name was not registered in the constructor gets a plain Exception
            // with no message.
            if (allOpponents.TryGetValue(enemyVar.name, out bibliotheque))
                deckNonHumainVar = new List<Carte>(jeu.gameParameters.nombreDeCartesMaxDeck);
            else
                throw new Exception();
            // The deck is resolved through this instance's allCards, in the order given by that
            // enemy's library.
            getDeckFromBiblio(bibliotheque, deckNonHumainVar);
		    return deckNonHumainVar;
        }
        #endregion

    }

}
