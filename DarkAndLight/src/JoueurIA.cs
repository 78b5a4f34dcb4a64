/*
 * Drives a computer-controlled player by turning phase changes, spell casts and bonus requests
 * into events, most of which end in a round of rule inference over the shared game state.
 * ChangerPhase raises the event for the given phase. That handler starts a background thread that
 * waits until the spell manager's count reaches zero, refills the knowledge base from the game
 * loop, and runs the inference engine with that phase's action rules. Bonus requests do the same
 * on the calling thread with a fresh copy of the bonus rules. PoserSurTerrainCarte_IA places a
 * card for this player after checking that no team already has it in play, the phase, the ally
 * limit and the card's costs.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using MyDataTypes;
using System.Threading;

namespace DarkAndLight
{
    /// <summary>
    /// Carries the spell passed to SortInvocation to handlers of OnSortEvt; the spell is fixed at
    /// construction and exposed read-only through leSort.
    /// </summary>
    public class SortEventArgs : EventArgs
    {
        private Sort sort;

        public SortEventArgs(Sort sortVar)
        {
            this.sort = sortVar;
        }

        public Sort leSort
        {
            get { return this.sort; }
        }
    }

    public class JoueurIA : Joueur
    {
        public event EventHandler<TypePhaseEventArgs> OnAvantBatailleEvt;
        public event EventHandler<TypePhaseEventArgs> OnBatailleEvt;
        public event EventHandler<TypePhaseEventArgs> OnApresBatailleEvt;
        public event EventHandler<SortEventArgs> OnSortEvt;
        public event EventHandler<EventArgs> OnBonusEvt;

        /// <summary>
        /// Keeps the enemy description this player was built from; its nom also became the player's
        /// name through the base constructor.
        /// </summary>
        public MyDataTypes.enemy MyEnemy;

        public JoueurIA(MyDataTypes.enemy enemyVar, 
                        Type_De_Joueur typeVar, 
                        Equipe equipeVar,
                        List<Carte> lstCarteVar1)
            : base(enemyVar.nom, typeVar, equipeVar, lstCarteVar1)
        {
            this.MyEnemy = enemyVar;

            // Each event gets its own virtual handler at construction, so the raising methods
            // below can invoke the delegates directly as long as these handlers stay attached; a
            // subclass changes the reaction by overriding the handler rather than rewiring the
            // event.
            this.OnAvantBatailleEvt = new EventHandler<TypePhaseEventArgs>(AvantBataille);
            this.OnBatailleEvt = new EventHandler<TypePhaseEventArgs>(Bataille);
            this.OnApresBatailleEvt = new EventHandler<TypePhaseEventArgs>(ApresBataille);
            this.OnSortEvt = new EventHandler<SortEventArgs>(SortInvoquer);
            this.OnBonusEvt = new EventHandler<EventArgs>(BonusInvoquer);
        }

        /// <summary>
        /// Raises only the event matching the phase, with event args naming that same phase; any
        /// other phase value is ignored.
        /// </summary>
        public void ChangerPhase(Type_Phase phase)
        {
            switch (phase)
            {
                case Type_Phase.Avant_Bataille:
                    this.OnAvantBatailleEvt(this, new TypePhaseEventArgs(Type_Phase.Avant_Bataille));
                    break;

                case Type_Phase.Bataille:
                    this.OnBatailleEvt(this, new TypePhaseEventArgs(Type_Phase.Bataille));
                    break;

                case Type_Phase.Apres_Bataille:
                    this.OnApresBatailleEvt(this, new TypePhaseEventArgs(Type_Phase.Apres_Bataille));
                    break;

                default:
                    break;
            }
        }

        public void SortInvocation(Sort sortVar)
        {
            this.OnSortEvt(this, new SortEventArgs(sortVar));
        }

        public void BonusInvocation()
        {
            this.OnBonusEvt(this, new EventArgs());
        }

        public virtual void AvantBataille(object sender, TypePhaseEventArgs e)
        {
            // The handler re-checks the phase carried in the args, so it does nothing if raised
            // with a different phase.
            if (e.PhaseActive == Type_Phase.Avant_Bataille)
            {
                // The inference runs on a new thread so the caller of ChangerPhase returns at
                // once; the thread is neither joined nor kept.
                Thread t = new Thread(new ThreadStart(AvantBatailleThreaded));
                t.Start();
            }
        }

        public static void AvantBatailleThreaded()
        {
            // Busy-waits, giving up its time slice with Sleep(0), until the spell manager's count
            // reaches zero, for example after an invocation queued by PoserSurTerrainCarte_IA has
            // left the queue.
            while (PlatformerGame.jeu.gestionnaireSorts.Count() > 0)
            {
                Thread.Sleep(0);
            }

            // The single shared knowledge base is emptied and refilled from the game loop before
            // each inference, so facts gathered in an earlier phase don't remain.
            PlatformerGame.jeu.knowledgebase.Clear();
            PlatformerGame.jeu.boucleDeJeu.GetKnowledge(PlatformerGame.jeu.knowledgebase);
            PlatformerGame.jeu.inferenceEngine.Infer(PlatformerGame.jeu.lesActionsIAAvantBataille, PlatformerGame.jeu.knowledgebase);
        }

        public virtual void Bataille(object sender, TypePhaseEventArgs e)
        {
            if (e.PhaseActive == Type_Phase.Bataille)
            {
                Thread t = new Thread(new ThreadStart(BatailleThreaded));
                t.Start();
            }
        }

        /// <summary>
        /// Same wait, refresh and infer sequence as the pre-battle thread, but with the battle rule
        /// set.
        /// </summary>
        private static void BatailleThreaded()
        {
            while (PlatformerGame.jeu.gestionnaireSorts.Count() > 0)
            {
                Thread.Sleep(0);
            }

            PlatformerGame.jeu.knowledgebase.Clear();
            PlatformerGame.jeu.boucleDeJeu.GetKnowledge(PlatformerGame.jeu.knowledgebase);
            PlatformerGame.jeu.inferenceEngine.Infer(PlatformerGame.jeu.lesActionsIABataille, PlatformerGame.jeu.knowledgebase);
        }

        public virtual void ApresBataille(object sender, TypePhaseEventArgs e)
        {
            if (e.PhaseActive == Type_Phase.Apres_Bataille)
            {
                Thread t = new Thread(new ThreadStart(ApresBatailleThreaded));
                t.Start();
            }
        }

        /// <summary>
        /// The AI player does nothing in response to the B selection.
        /// </summary>
        public override void OnSelectB()
        {
        }

        /// <summary>
        /// Same wait, refresh and infer sequence as the pre-battle thread, but with the
        /// after-battle rule set.
        /// </summary>
        private static void ApresBatailleThreaded()
        {
            while (PlatformerGame.jeu.gestionnaireSorts.Count() > 0)
            {
                Thread.Sleep(0);
            }

            PlatformerGame.jeu.knowledgebase.Clear();
            PlatformerGame.jeu.boucleDeJeu.GetKnowledge(PlatformerGame.jeu.knowledgebase);
            PlatformerGame.jeu.inferenceEngine.Infer(PlatformerGame.jeu.lesActionsIAApresBataille, PlatformerGame.jeu.knowledgebase);
        }

        public virtual void SortInvoquer(object sender, SortEventArgs e)
        {
            Sort s = e.leSort;
            switch(s.TypeSort)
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

        public virtual void BonusInvoquer(object sender, EventArgs e)
        {
            // The AI bonus rule list is cleared and rebuilt as new ActionRule objects copied from
            // the shared bonus rules, keeping each rule's condition, fire action and weight, so
            // inference runs over this separate list.
            PlatformerGame.jeu.lesActionsBonusIA.Clear();

            foreach (ActionRule ar in PlatformerGame.jeu.lesActionsBonus)
            {
                PlatformerGame.jeu.lesActionsBonusIA.Add(new ActionRule(ar.Condition, new ActionFunction(ar.Fire), ar.Poids));
            }

            // Unlike the phase handlers, this runs synchronously and does not wait on the spell
            // manager; knowledge base and engine are reached through this player's team's jeu,
            // while the rules come from PlatformerGame.jeu.
            this.equipe.jeu.knowledgebase.Clear();
            this.equipe.jeu.boucleDeJeu.GetKnowledge(this.equipe.jeu.knowledgebase);
            this.equipe.jeu.inferenceEngine.Infer(PlatformerGame.jeu.lesActionsBonusIA, this.equipe.jeu.knowledgebase);
        }

        /// <summary>
        /// Returns silently if a card with the same Nom is already among either team's allies;
        /// placement is also refused during the battle phase or when Rules5 rejects the current
        /// ally count against MaxCardAllies.
        /// </summary>
        public void PoserSurTerrainCarte_IA(Carte CarteAPoser, bool EstCacher)
        {
            for (int i = 0; i < PlatformerGame.jeu.EquipeNonHumain().allies.Count(); i++)
            {
                if (PlatformerGame.jeu.EquipeNonHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
                    return;
            }

            for (int i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); i++)
            {
                if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
                    return;
            }

            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant != Type_Phase.Bataille && Rules.Rules5(this.equipe.allies.Count(), Rules.MaxCardAllies))
            {
                // The owner is assigned before the type and cost checks and stays assigned even
                // when those checks then refuse the card.
                CarteAPoser.joueur = this;

                if (CarteAPoser is Objet)
                {
                    Objet Artefact = (Objet)CarteAPoser;
                    // An object card needs Rules4 to accept its spiritual level against the
                    // player's and Rules18 to accept its life-point cost; it then costs life
                    // points and enters the field directly, not through the spell manager.
                    if (Rules.Rules4(Artefact.NiveauSpirituel, Niveau_Spirituel) && Rules.Rules18(Artefact.CoutPointDeVie, Point_De_Vie))
                    {
                        Point_De_Vie = Point_De_Vie - Artefact.CoutPointDeVie;
                        EnterBattleField(CarteAPoser, false);
                    }
                }
                else if (CarteAPoser is Carte_Vivant)
                {
                    Carte_Vivant PopperCard = (Carte_Vivant)CarteAPoser;
                    int PManaTotal = PopperCard.Point_Mana;

                    // Hiding a living card raises its mana cost by its spiritual level plus one:
                    // Point_Mana 3 with NiveauSpirituel 2 gives 3 + 2 + 1 = 6.
                    if(EstCacher)
                    {
                        PManaTotal = PManaTotal + PopperCard.NiveauSpirituel + 1; // Has Hide the card 
                    }

                    // The mana check is skipped entirely when the card's player, set to this
                    // player above, has sansCoutMana.
                    if(PopperCard.joueur.sansCoutMana || Rules.Rules3(PManaTotal, PopperCard.joueur))
                    {
                        if (Rules.Rules4(PopperCard.NiveauSpirituel, Niveau_Spirituel) && Rules.Rules18(PopperCard.CoutPointDeVie, Point_De_Vie))
                        {
                            if (!PopperCard.joueur.sansCoutMana)
                            {
                                // Only the part of the total above ImputerMana is taken from
                                // PointMana, floored at zero: a total of 6 with ImputerMana 4
                                // deducts 2, and with ImputerMana 8 deducts nothing.
                                int PointManaRestantApresInvocation = PManaTotal - PopperCard.joueur.ImputerMana;
                                PointManaRestantApresInvocation = PointManaRestantApresInvocation > 0 ? PointManaRestantApresInvocation : 00;
                                PopperCard.joueur.PointMana -= PointManaRestantApresInvocation;
                            }

                            PopperCard.estCacher = EstCacher;   // Put the Popper card as hide
                            PopperCard.joueur.Point_De_Vie -= PopperCard.CoutPointDeVie;    // Decrease the LifePoint During the invocation

                            // A hidden card's dialog text leaves out the card's name.
                            string InvocationDialogBoxText = PopperCard.estCacher ? "Invocation" : "Invocation : " + PopperCard.Name;
                            // The living card is not placed here: it is wrapped in a Sort with
                            // this player as caster and queued on the team's spell manager, and
                            // the phase threads above wait until that queue is empty.
                            Sort sortInvocation = new Sort(97, InvocationDialogBoxText, PopperCard);
                            sortInvocation.joueur = this;

                            this.equipe.jeu.gestionnaireSorts.AddSort(sortInvocation);
                        }
                    }
                    
                }
            }
        }
    }
}
