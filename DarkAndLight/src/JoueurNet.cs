/*
 * Stands in for an opponent who plays over the network, keeping the connected NetworkGamer
 * alongside a JoueurIA base. Every instance is built on the one static enemyNetwork record and an
 * empty card list. The static constructor fills in that record's debloquer and level before any
 * instance hands it to the base. Each phase, spell and bonus handler is overridden with only empty
 * cases.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;
using MyDataTypes;

namespace DarkAndLight
{
    /// <summary>
    /// Network opponent: it receives the same events as JoueurIA, but every handler is overridden
    /// to do nothing, so no inference or summoning starts locally.
    /// </summary>
    public class JoueurNet : JoueurIA
    {
        public NetworkGamer gamerConnected;
        /// <summary>
        /// One enemy record shared by every JoueurNet; each constructor overwrites its name, so the
        /// last connected gamer's name wins.
        /// </summary>
        public static MyDataTypes.enemy enemyNetwork = new MyDataTypes.enemy();

        /// <summary>
        /// Runs once, before the first JoueurNet is created, so debloquer is 1 and level is 0 by
        /// the time the base constructor receives enemyNetwork.
        /// </summary>
        static JoueurNet()
        {
            enemyNetwork.debloquer = 1;
            enemyNetwork.level = 0;
        }

        /// <summary>
        /// The base gets the shared enemyNetwork and a zero-capacity card list, so the player
        /// starts with no cards.
        /// </summary>
        public JoueurNet(string Nom, 
                        Type_De_Joueur typeVar, 
                        Equipe equipeVar, 
                        NetworkGamer gamerVar)
            : base(enemyNetwork, typeVar, equipeVar, new List<Carte>(0))
        {
            this.gamerConnected = gamerVar;

            // Nom is set after the base constructor has run.
            this.Nom = Nom;
            enemyNetwork.name = Nom;
        }

        public override void AvantBataille(object sender, TypePhaseEventArgs e)
        {
            switch (e.PhaseActive)
            {
                case Type_Phase.Avant_Bataille:
                    break;
            }
        }

        public override void Bataille(object sender, TypePhaseEventArgs e)
        {
            switch (e.PhaseActive)
            {
                case Type_Phase.Bataille:
                    break;
            }
        }

        public override void ApresBataille(object sender, TypePhaseEventArgs e)
        {
            switch (e.PhaseActive)
            {
                case Type_Phase.Apres_Bataille:
                    break;
            }
        }

        public override void SortInvoquer(object sender, SortEventArgs e)
        {
            // Reading TypeSort throws if e.leSort is null, even though no case acts on it.
            Sort s = e.leSort;
            switch (s.TypeSort)
            {
                case TypeDeSort.OffensifPermanent:
                    break;

                case TypeDeSort.OffensifEphemere:
                    break;

                case TypeDeSort.DefensifPermanent:
                    break;

                case TypeDeSort.DefensifEphemere:
                    break;

                case TypeDeSort.None:
                    break;

                default:
                    break;
            }
        }

        public override void BonusInvoquer(object sender, EventArgs e)
        {
        }
    }
}
