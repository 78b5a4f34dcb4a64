/*
 * Static helpers shared by the game: one Random for numbers and coin tosses, card-list lookups and
 * conversion, and two background saves to the storage device. Both save methods return at once,
 * and the writing happens in the callback of BeginOpenContainer. PlatformerGame.storageDevice must
 * already be set before either is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using XELibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using MyDataTypes;

namespace DarkAndLight
{
    sealed class Utilities
    {
        /// <summary>
        /// One generator shared by every helper here.
        /// </summary>
        static public Random random = new Random();

        static public bool Odd(int n)
        {
            // In C# the remainder keeps the sign of n, so -3 % 2 is -1 and negative odd numbers
            // are still judged odd.
            if (n % 2 != 0)
            {
                return true;
            }
            return false;
        }

        static public int NombreAleatoire(int debut, int fin)
        {
            // The upper bound is exclusive: (1, 7) yields 1 to 6, and debut greater than fin
            // throws.
            return random.Next(debut, fin);
        }

        /// <summary>
        /// The result depends only on the parity of a non-negative random int: true when even.
        /// </summary>
        static public bool RandomJetDePiece()
        {
            return !Utilities.Odd(random.Next());
        }

        static public bool estPresentDansListe(string strNom, List<Carte> lstCartes)
        {
            // Exact, case-sensitive name match; returns at the first hit, and false for an empty
            // list.
            foreach (Carte cartePresente in lstCartes)
                if (cartePresente.Nom == strNom)
                {
                    return true;
                }
            return false;
        }

        static public deckBiblio[] convertToBiblio(List<Carte> lstCartes)
        {
            // One entry per card in list order with only the name filled; duplicate names are
            // kept.
            deckBiblio[] deckBiblioTabVar = new deckBiblio[lstCartes.Count];
            int i = 0;
            deckBiblio deckBiblio;
            foreach (Carte cte in lstCartes)
            {
                deckBiblio = new deckBiblio();
                deckBiblio.name = cte.Nom;
                deckBiblioTabVar.SetValue(deckBiblio, i);
                ++i;
            }
            return deckBiblioTabVar;
        }

        static public void SaveDataToXBOX(System.Xml.Serialization.XmlSerializer serializer, string gameName, string filename, deckBiblio[] deckTabVar)
        {
            // Runs asynchronously; errors inside the callback are caught and dropped, so the
            // caller receives no result.
            PlatformerGame.storageDevice.BeginOpenContainer(gameName, (openResult) =>
            {
                try
                {
                    StorageContainer container = PlatformerGame.storageDevice.EndOpenContainer(openResult);

                    // Writes only when the file already exists; FileMode.Create then truncates it
                    // before the deck array is serialised.
                    if (container.FileExists(filename))
                    {
                        Stream stream = container.OpenFile(filename, FileMode.Create, FileAccess.Write);

                        serializer.Serialize(stream, deckTabVar);

                        stream.Close();
                    }
                    // Disposed after the write, or straight away when the file is absent.
                    container.Dispose();
                }
                catch (System.Exception)
                {
                }
            }, null);
        }

        static public void SaveDataToXBOXPlayer(System.Xml.Serialization.XmlSerializer serializer, string gameName, string filename)
        {
            PlatformerGame.storageDevice.BeginOpenContainer(gameName, (openResult) =>
            {
                try
                {
                    StorageContainer container = PlatformerGame.storageDevice.EndOpenContainer(openResult);
                    if (container.FileExists(filename))
                    {
                        Stream stream = container.OpenFile(filename, FileMode.Create, FileAccess.Write);

                        // Same flow as SaveDataToXBOX, but the saved object is
                        // GameData.joueurSerialized.
                        serializer.Serialize(stream, GameData.joueurSerialized);

                        stream.Close();
                    }
                    container.Dispose();
                }
                catch (System.Exception)
                {
                }
            }, null);
        }
    }
}
