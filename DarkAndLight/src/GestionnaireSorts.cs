/*
 * Holds spells waiting to take effect and releases them one at a time on a timer, or at once when
 * the manual update methods are called. Spells come in through AddSort, which raises AddSortEvent;
 * the handler pushes each onto a stack keyed by the clock at push time. AI mana spells numbered 27
 * to 29 go instead to a transition queue and re-enter later with no caster. Update pops the top of
 * the stack once its delay has passed and hands it to Activer, which picks the event-argument type
 * from the spell number and invokes the matching entry of Sort.ToutesLesSorts. Draw lists the
 * pending spells as message boxes, and a set of names stops the same spell from being stacked
 * twice while it is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CG = DarkAndLight.PlatformerGame;
using MyDataTypes;
using XELibrary;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Color = Microsoft.Xna.Framework.Color;
using SpriteBatch = Microsoft.Xna.Framework.Graphics.SpriteBatch;
using Microsoft.Xna.Framework;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using SpriteFont = Microsoft.Xna.Framework.Graphics.SpriteFont;
using GameTime = Microsoft.Xna.Framework.GameTime;
using Microsoft.Xna.Framework.Content;

namespace DarkAndLight
{
    /// <summary>
    /// Drawable game component that owns the pending-spell stack; it must be constructed before
    /// LoadContent and Draw run, since both read the shared jeu reference set by the constructor.
    /// </summary>
    public class GestionnaireSorts : DrawableGameComponent
    {
        /// <summary>
        /// Static, so every instance shares it and the latest constructor call overwrites it.
        /// </summary>
        public static Jeu jeu = null;
        /// <summary>
        /// Stack of pending spells, so the most recently added spell is the first one launched;
        /// each key is the value of timeSinceLastUpdate when the spell was pushed.
        /// </summary>
        private Stack<KeyValuePair<float, Sort>> lesSorts;
        /// <summary>
        /// Holds AI mana spells 27 to 29 until the stack is empty, when Update feeds them back
        /// through AddSort with the caster cleared.
        /// </summary>
        private Queue<Sort> lesSortsIATransition;
        private Vector2 Position;
        /// <summary>
        /// Running clock in seconds, advanced only while the gameplay screen has focus.
        /// </summary>
        private float timeSinceLastUpdate;
        /// <summary>
        /// Clock value at the last launch; Update also sets it on every frame the stack is empty,
        /// so the first spell after an idle spell stack still waits a full delay.
        /// </summary>
        private float timeLastLaunch;
        /// <summary>
        /// Delay in seconds between launches for human, casterless and network spells; public and
        /// static, so a change applies to every instance.
        /// </summary>
        public static float timeToActivate = 3.0f;
        /// <summary>
        /// Delay in seconds between launches of AI-cast spells that are not numbered 24, 26 or 30.
        /// </summary>
        private static float timeToActivateIA = 2.0f;
        /// <summary>
        /// While true, AddSortEventProc drops every incoming spell instead of storing it.
        /// </summary>
        public bool VerrouillerSorts;
        private Texture2D blankTexture;
        private SpriteBatch spritebatch;
        private SpriteFont spritefont;
        /// <summary>
        /// Names of spells currently pending; a name stays here until the spell is launched,
        /// cancelled by AnnuleSort or cleared, and blocks a second spell with the same name.
        /// </summary>
        public List<string> lesSortsLances;
        /// <summary>
        /// The constructor subscribes AddSortEventProc, so AddSort always finds at least one
        /// handler.
        /// </summary>
        public event EventHandler<SortEventArgs> AddSortEvent;
        
        /* Constructeur*/
        public GestionnaireSorts(Jeu jeuVar, Game game)
          : base(game)
        {
            lesSorts = new Stack<KeyValuePair<float, Sort>>(120);
            lesSortsIATransition = new Queue<Sort>(120);
            jeu = jeuVar;
            // Places the spell list 50 pixels below the menu entry position; Draw stacks the boxes
            // downward from here.
            Position = new Vector2(GameParameters.MenuEntryPosition.X, GameParameters.MenuEntryPosition.Y + 50);
            lesSortsLances = new List<string>();
            // AddSort raises this event rather than storing the spell itself, so every spell
            // passes the lock and duplicate checks in AddSortEventProc.
            this.AddSortEvent += this.AddSortEventProc;
        }

        /*Ajout d'un sort dans le StackCarte*/
        private void AddSortEventProc(object sender, SortEventArgs e)
        {
            Sort leSortAjoute = e.leSort;

            // An AI-cast spell numbered 27, 28 or 29 goes to the transition queue rather than the
            // stack; any other spell, including those numbers with a human or null caster, takes
            // the else branch.
            if (((leSortAjoute.joueur is JoueurIA)) && (leSortAjoute.numeroDuSort >= 27) && ((leSortAjoute.numeroDuSort <= 29)))
            {
                lock (lesSortsIATransition)
                {
                    // The lock flag is tested inside the queue lock here, but outside the stack
                    // lock in the else branch.
                    if (!VerrouillerSorts)
                        lesSortsIATransition.Enqueue(leSortAjoute);
                }
            }
            else if (!VerrouillerSorts)
            {
                lock (lesSorts)
                {
                    // A name that is already pending is silently ignored, so adding the same spell
                    // twice before it launches has no effect.
                    if (!lesSortsLances.Contains(leSortAjoute.Nom))
                    {
                        lesSortsLances.Add(leSortAjoute.Nom);
                        // Stamped with the current clock; because this is a stack, this spell
                        // becomes the next one Update considers.
                        lesSorts.Push(new KeyValuePair<float, Sort>(timeSinceLastUpdate, leSortAjoute));
                        // Outside network games, the active player of the non-human team is told
                        // of every spell that gets stacked, whoever cast it, when that player is
                        // an AI.
                        if ((PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network) && (jeu.EquipeNonHumain().JoueurActif() is JoueurIA))
                            ((JoueurIA)jeu.EquipeNonHumain().JoueurActif()).SortInvocation(leSortAjoute);
                    }
                }
            }
        }

        public void ClearSort()
        {
            lock (lesSorts)
            {
                // The names of the cleared spells are freed, so they can be added again.
                this.lesSorts.Clear();
                this.lesSortsLances.Clear();
                // The queue lock is taken while the stack lock is held, the same order Update uses
                // when it dequeues, so the three collections empty together.
                lock (lesSortsIATransition)
                    this.lesSortsIATransition.Clear();
            }
        }

        /// <summary>
        /// Number of spells on the stack, read under its lock; the transition queue is counted
        /// separately by Count_IA.
        /// </summary>
        public int Count()
        {
            int varCount;
            lock (lesSorts)
            {
                varCount = this.lesSorts.Count;
            }
            return varCount;
        }

        /// <summary>
        /// True when at least one spell is waiting on the stack, whatever its number.
        /// </summary>
        public bool CountSuperNet()
        {
            lock (lesSorts)
            {
                if (lesSorts.Count > 0)
                    return true;
                else return false;
            }
        }

        /// <summary>
        /// True if any stacked spell is numbered 24, 25 or 30; the scan works on an array copy of
        /// the stack taken under the lock.
        /// </summary>
        public bool CountSuper()
        {
            lock (lesSorts)
            {
                var lesSortsarray = lesSorts.ToArray();
                foreach (var sort in lesSortsarray)
                {
                    if ((sort.Value.numeroDuSort == 24) || (sort.Value.numeroDuSort == 25) ||
                        (sort.Value.numeroDuSort == 30))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True if any stacked spell is numbered from 24 through 30 inclusive, a wider range than
        /// CountSuper, which leaves out 26 to 29.
        /// </summary>
        public bool CountChangementPhase()
        {
            lock (lesSorts)
            {
                var lesSortsarray = lesSorts.ToArray();
                foreach (var sort in lesSortsarray)
                {
                    if ((sort.Value.numeroDuSort >= 24) && (sort.Value.numeroDuSort <= 30))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Count of AI mana spells still parked in the transition queue, not yet on the stack.
        /// </summary>
        public int Count_IA()
        {
            int varCount;
            lock (lesSortsIATransition)
            {
                varCount = this.lesSortsIATransition.Count;
            }
            return varCount;
        }

        /// <summary>
        /// Sets the flag read by AddSortEventProc; spells already stacked or queued stay and still
        /// launch.
        /// </summary>
        public void ActiverVerrouillageSorts()
        {
            this.VerrouillerSorts = true;
        }

        public void DesactiverVerrouillageSorts()
        {
            this.VerrouillerSorts = false;
        }

        /// <summary>
        /// Entry point for new spells; the spell passes through the event handler, so it may be
        /// dropped when locked, duplicated by name or rerouted to the transition queue.
        /// </summary>
        public void AddSort(Sort leSort)
        {
            AddSortEvent(this, new SortEventArgs(leSort));
        }

        /// <summary>
        /// Removes from the stack every spell whose GetNumSort value appears in sortVar and frees
        /// its name. For example, with A(5), B(7), C(5) from top to bottom and sortVar {5}, only B
        /// remains; the surviving order is kept.
        /// </summary>
        public void AnnuleSort(int[] sortVar)
        {
            lock (lesSorts)
            {
                if (lesSorts.Count > 0)
                {
                    // The whole stack is popped into this second stack, which reverses it; pushing
                    // the survivors back reverses them again, restoring the original order.
                    Stack<KeyValuePair<float, Sort>> reverse = new Stack<KeyValuePair<float, Sort>>();
                    int size = lesSorts.Count;
                    for (int i = 0; i < size; i++)
                    {
                        // Pushed and then peeked so the spell can be checked; a match is popped
                        // off again, which leaves it out of the rebuilt stack.
                        reverse.Push(lesSorts.Pop());
                        KeyValuePair<float, Sort> tmp = reverse.Peek();
                        for (int j = 0; j < sortVar.Length; j++)
                        {
                            // One match is enough; the break stops a spell being popped twice when
                            // sortVar lists its number more than once.
                            if (tmp.Value.GetNumSort() == sortVar[j])
                            {
                                reverse.Pop();
                                lesSortsLances.Remove(tmp.Value.Nom);
                                break;
                            }
                        }
                    }
                    while (reverse.Count > 0)
                        lesSorts.Push(reverse.Pop());
                }
            }
        }

        /* Initialize */
        public sealed override void Initialize()
        {
            base.Initialize();
        }

        /* LoadContent */
        protected sealed override void LoadContent()
        {
            // Uses the shared jeu reference, so the constructor must have run; Draw depends on the
            // sprite batch, texture and font loaded here.
            ContentManager content = Game.Content;
            spritebatch = new SpriteBatch(GraphicsDevice);
            this.blankTexture = content.Load<Texture2D>("Textures\\blank");
            // Font taken from the game's screen manager rather than loaded from content.
            this.spritefont = jeu.jeu_G.screenManager.FontNiv(TypeFont.Normal, 3);
        }

        /* Update */
        public sealed override void Update(GameTime gameTime)
        {
            try
            {
                base.Update(gameTime);

                // While another screen has focus the clock stops and nothing launches, so pending
                // delays are paused rather than used up.
                if (!CG.jeu.boucleDeJeu.gameplayScreen.otherScreenHasFocus)
                {
                    float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // All delay tests compare this running clock against timeLastLaunch, so each
                    // launch waits from the previous launch, not from when the spell was added.
                    timeSinceLastUpdate += elapsed;

                    lock (this.lesSorts)
                    {
                        #region LesSorts

                        // Only the top spell is considered, so at most one spell launches per
                        // frame and a waiting top spell holds back everything below it.
                        if (lesSorts.Count > 0)
                        {
                            KeyValuePair<float, Sort> peekSort = lesSorts.Peek();
                            int numSort = peekSort.Value.GetNumSort();
                            // In network games every spell, whoever cast it, waits timeToActivate
                            // seconds; with the default 3 and a last launch at 10.0, a spell
                            // launches once the clock exceeds 13.0.
                            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                            {
                                // No spell launches while the network message box is moving.
                                if(!PlatformerGame.isNetworkMovingMsgBox)
                                {
                                    // Resets the message box timer every frame that passes this
                                    // check, whether or not a spell launches.
                                    NetworkSessionComponent.TotalElapsedTimeMsgBox = 0;

                                    float tmpsSort = timeToActivate;
                                    // Whether or not the caster is null, a spell here launches
                                    // only when more than tmpsSort seconds have passed since the
                                    // last launch.
                                    if ((peekSort.Value.joueur == null) && (timeSinceLastUpdate - timeLastLaunch > tmpsSort))
                                    {
                                        timeLastLaunch = timeSinceLastUpdate;
                                        lesSorts.Pop();
                                        Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                            peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                            peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                            peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                        lesSortsLances.Remove(peekSort.Value.Nom);
                                    }
                                    else if (timeSinceLastUpdate - timeLastLaunch > tmpsSort)
                                    {
                                        timeLastLaunch = timeSinceLastUpdate;
                                        lesSorts.Pop();
                                        Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                            peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                            peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                            peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                        lesSortsLances.Remove(peekSort.Value.Nom);
                                    }
                                }
                            }
                            else if (peekSort.Value.joueur is JoueurIA)
                            {
                                // For AI casters, spells 24, 26 and 30 launch at once; any other
                                // number waits until more than timeToActivateIA seconds have
                                // passed since the last launch.
                                float tmpsSort = timeToActivateIA;
                                // The return leaves Update early, inside the lock and the try, so
                                // nothing else runs this frame; the lock is released when the
                                // method exits.
                                switch (numSort)
                                {
                                    case 24:
                                        break;
                                    case 26:
                                        break;
                                    case 30:
                                        break;
                                    default: if (timeSinceLastUpdate - timeLastLaunch <= tmpsSort)
                                            return;
                                        break;
                                }
                                // Each launch records the clock, pops the spell, passes the spell
                                // itself as the card argument when it has no card parameter, and
                                // frees its name.
                                timeLastLaunch = timeSinceLastUpdate;
                                lesSorts.Pop();
                                Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                        peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                        peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                        peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                    lesSortsLances.Remove(peekSort.Value.Nom);

                            }
                            else
                            {
                                // For human and casterless spells the base delay is timeToActivate
                                // seconds.
                                float tmpsSort = timeToActivate;
                                // A casterless spell always waits the delay; a spell with a caster
                                // numbered from 24 through 30 launches at once, and any other
                                // spell with a caster waits the same delay.
                                if ((peekSort.Value.joueur == null) && (timeSinceLastUpdate - timeLastLaunch > tmpsSort))
                                {
                                    timeLastLaunch = timeSinceLastUpdate;
                                    lesSorts.Pop();
                                    Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                            peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                            peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                            peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                    lesSortsLances.Remove(peekSort.Value.Nom);
                                }
                                else if (((peekSort.Value.joueur != null) && (numSort >= 24) && (numSort <= 30)) || timeSinceLastUpdate - timeLastLaunch > tmpsSort)
                                {
                                    timeLastLaunch = timeSinceLastUpdate;
                                    lesSorts.Pop();
                                    Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                            peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                            peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                        peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                    lesSortsLances.Remove(peekSort.Value.Nom);
                                }
                            }
                        }
                        else
                        {
                            // With the stack empty the launch clock keeps catching up, so a newly
                            // pushed spell waits a full delay from this frame.
                            timeLastLaunch = timeSinceLastUpdate;
                            if (lesSortsIATransition.Count > 0)
                            {
                                Sort leSort;
                                lock (lesSortsIATransition)
                                    leSort = lesSortsIATransition.Dequeue();
                                // Clearing the caster sends the spell down the non-AI path in
                                // AddSortEventProc, so it is pushed onto the stack instead of
                                // being queued again.
                                leSort.joueur = null;
                                // Only spells 27 to 29 are fed back; for any other number Update
                                // returns and the dequeued spell is dropped.
                                switch (leSort.numeroDuSort)
                                {
                                    case 27: break;
                                    case 28: break;
                                    case 29: break;
                                    default: return;
                                }
                                // Re-adds through the global game's spell manager while this
                                // method still holds the stack lock; C# locks are re-entrant, so
                                // when that manager is this instance the push on the same thread
                                // does not block.
                                PlatformerGame.jeu.gestionnaireSorts.AddSort(leSort);
                            }
                        }
                        #endregion
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Launches the top spell at once with no delay check, as long as the gameplay screen has
        /// focus; each call launches at most one spell, and the launch clock is left unchanged.
        /// </summary>
        public void UpdateManuel()
        {
            try
            {

                if (!CG.jeu.boucleDeJeu.gameplayScreen.otherScreenHasFocus)
                {
                    lock (this.lesSorts)
                    {
                        #region LesSorts

                        if (lesSorts.Count > 0)
                        {
                            KeyValuePair<float, Sort> peekSort = lesSorts.Peek();
                            int numSort = peekSort.Value.GetNumSort();

                            if (peekSort.Value.joueur is JoueurIA)
                            {
                                lesSorts.Pop();
                                Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                        peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                        peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                        peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                lesSortsLances.Remove(peekSort.Value.Nom);
                            }
                            else if (peekSort.Value.joueur == null)
                            {
                                lesSorts.Pop();
                                Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                        peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                        peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                        peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                lesSortsLances.Remove(peekSort.Value.Nom);
                            }
                            else if (((peekSort.Value.joueur != null)))
                            {
                                lesSorts.Pop();
                                Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                        peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                        peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                    peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                                lesSortsLances.Remove(peekSort.Value.Nom);
                            }
                        }

                        #endregion
                    }

                }

            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Same immediate launch of the top spell as UpdateManuel, but without the screen focus
        /// check, so it also works while another screen has focus.
        /// </summary>
        public void UpdateManuel2()
        {
            try
            {
                lock (this.lesSorts)
                {
                    if (lesSorts.Count > 0)
                    {
                        KeyValuePair<float, Sort> peekSort = lesSorts.Peek();
                        int numSort = peekSort.Value.GetNumSort();

                        if (peekSort.Value.joueur is JoueurIA)
                        {
                            lesSorts.Pop();
                            Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                    peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                    peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                    peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                            lesSortsLances.Remove(peekSort.Value.Nom);
                        }
                        else if (peekSort.Value.joueur == null)
                        {
                            lesSorts.Pop();
                            Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                    peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                    peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                    peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                            lesSortsLances.Remove(peekSort.Value.Nom);
                        }
                        else if (((peekSort.Value.joueur != null)))
                        {
                            lesSorts.Pop();
                            Activer(peekSort.Value.GetNumSort(), peekSort.Value.joueur,
                                    peekSort.Value.carteParametre == null ? peekSort.Value : peekSort.Value.carteParametre,
                                    peekSort.Value.carteParametre2 == null ? null : peekSort.Value.carteParametre2,
                                peekSort.Value.joueurParametre1 == null ? null : peekSort.Value.joueurParametre1, peekSort.Value.joueurParametre2 == null ? null : peekSort.Value.joueurParametre2);
                            lesSortsLances.Remove(peekSort.Value.Nom);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /* Draw */
        public sealed override void Draw(GameTime gameTime)
        {
            // The snapshot is taken without the stack lock; ToArray returns the stack from top to
            // bottom, so the next spell to launch is drawn first.
            KeyValuePair<float, Sort>[] tmpsorts = lesSorts.ToArray();
            int offset = 60;
            int nombreSort = 0;

            spritebatch.Begin();

            // Begin is called before this check and End after it, so the sprite batch stays
            // balanced even when nothing is drawn.
            if ((PlatformerGame.jeu.boucleDeJeu.gameplayScreen != null) &&
                (PlatformerGame.jeu.boucleDeJeu.gameplayScreen.isScreenOnTop()))
            {
                foreach (KeyValuePair<float, Sort> tmp in tmpsorts)
                {
                    // Casterless spells are always listed; spells with a caster are listed only
                    // when numbered below 24 or above 30, so the mana and phase spells a player
                    // casts stay hidden.
                    if (tmp.Value.joueur == null)
                    {
                        // Each listed box sits 60 pixels below the previous one; the third listed
                        // spell is drawn at Position.Y plus 120, which is 170 pixels below the
                        // menu entry.
                        MessageBoxDarken msgBox = new MessageBoxDarken(tmp.Value.Name, (int)Position.X, (int)(Position.Y + offset * (nombreSort)));
                        msgBox.Draw(spritebatch, spritefont, blankTexture);
                        nombreSort++;
                    }
                    else if ((tmp.Value.GetNumSort() < 24) || (tmp.Value.GetNumSort() > 30))
                    {
                        MessageBoxDarken msgBox = new MessageBoxDarken(tmp.Value.Name, (int)Position.X, (int)(Position.Y + offset * (nombreSort)));
                        msgBox.Draw(spritebatch, spritefont, blankTexture);
                        nombreSort++;
                    }
                }
            }


            base.Draw(gameTime);
            spritebatch.End();

        }

        /// <summary>
        /// Runs spell number nbrSortActive by invoking its entry in Sort.ToutesLesSorts with the
        /// caster as sender and an argument object chosen by number; the card and player parameters
        /// are cast or wrapped to fit each handler.
        /// </summary>
        public void Activer(int nbrSortActive, Joueur joueurActivateur, Carte carteParametre, Carte carteParametre2, Joueur jParametre1, Joueur jParametre2)
        {

            // Numbers outside 0 to 119 do nothing, with no error.
            if ((nbrSortActive >= 0) && (nbrSortActive < 120))
            {
                // The case chosen decides the argument type, and each Sort.ToutesLesSorts entry
                // reads the parameters from that type.
                switch (nbrSortActive)
                {
                    // Sort Winhnoe
                    case 0:
                        {
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new System.EventArgs());
                            break;
                        }
                    //Sort Boulder
                    case 1: //Actif
                    case 2:
                        {
                            //Capcaïno
                            EventAtqArgs e = new EventAtqArgs((Carte_Vivant)carteParametre, (Carte_Vivant)carteParametre2);
                            // The first card is passed as the attacker and the second as the
                            // defender; both are cast to Carte_Vivant, which throws if either card
                            // is not a Carte_Vivant.
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, e);
                            break;
                        }
                    //Sort Drauniff
                    case 3:
                        {//Chapepi
                            EventAtqArgs2 e = new EventAtqArgs2((Carte_Vivant)carteParametre, jParametre1);
                            // Pairs the card, cast to Carte_Vivant, with the first player
                            // parameter.
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, e);
                            break;
                        }

                    //Sort Sepangui
                    case 4://Actif
                    case 5://Passif
                    case 8:
                        {//Abduction
                            EventAtqArgs2 e = new EventAtqArgs2((Carte_Vivant)carteParametre, jParametre1);
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, e);
                            break;
                        }

                    //Sort Tamanoir
                    case 6: //Actif
                    case 7:
                        {//Thranx
                            // Passes only the two player parameters; no card is used.
                            EventAtqArgs3 e = new EventAtqArgs3(jParametre1, jParametre2);
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, e);
                            break;
                        }
                    //Sort Cerkovip
                    case 11://Actif
                    //Sort Hakoua
                    case 23:
                    case 97:                                           //Touret
                        {
                            // The flag passed into EventArgs5 here is always true.
                            EventArgs5 e = new EventArgs5(carteParametre, true);
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, e);
                            break;
                        }
                    //Sort Novmir
                    case 9://Actif à la fin de chaque tour
                    case 10://Coup dur
                    //sort Rayrakdokk
                    case 12:
                    case 13:
                    case 14:
                    //Sort UHIII
                    case 15:
                    case 16:
                        {//Tour de Potentiel
                            // These cases and the three that follow all wrap the card in
                            // EventArgs4.
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new EventArgs4(carteParametre));
                            break;
                        }
                    //Sort Svitkilhune
                    case 17:
                    //Sort Arakky
                    case 18:
                        {//Fuite des cerveaux
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new EventArgs4(carteParametre));
                            break;
                        }
                    //Sort Goekkyah
                    case 19: //Actif
                    case 20:
                        {//NeedForDNA
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new EventArgs4(carteParametre));
                            break;
                        }
                    //Sort Vidja
                    case 21:
                    //Sort Ninluae
                    case 22:
                        {//CriSonique
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new EventArgs4(carteParametre));
                            break;
                        }

                    //SortMana 1: Load / 2: close / 3: v1 / 4 : v1&v2  / 5: phase1 / 6: Phase2
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                        {
                            // Mana spells 24 to 29 get empty arguments and depend only on the
                            // caster.
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new System.EventArgs());
                            break;
                        }

                    //Sort changement phase
                    case 30:
                        {
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new System.EventArgs());
                            break;
                        }

                    // sort FurtifDomino
                    case 31:
                        {
                            // Unlike every other case, the sender is this manager and not the
                            // caster.
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(this, new EventArgs4(carteParametre));
                            break;
                        }


                    // Any other number in range receives the card in EventArgs4.
                    default:
                        {
                            Sort.ToutesLesSorts[nbrSortActive].Invoke(joueurActivateur, new EventArgs4(carteParametre));
                            break;
                        }
                }
            }

        }
    }

    /// <summary>
    /// Argument object for spells 1 and 2, carrying two living cards.
    /// </summary>
    public class EventAtqArgs : EventArgs
    {
        public Carte_Vivant carteDefendante;
        public Carte_Vivant carteAttaquante;
        /// <summary>
        /// The constructor takes the attacker first and the defender second, the reverse of the
        /// field order.
        /// </summary>
        public EventAtqArgs(Carte_Vivant carteVarAtq, Carte_Vivant carteVarDef)
        {
            carteAttaquante = carteVarAtq;
            carteDefendante = carteVarDef;
        }
    }
    /// <summary>
    /// Argument object for spells 3, 4, 5 and 8: one living card and one player.
    /// </summary>
    public class EventAtqArgs2 : EventArgs
    {
        public Carte_Vivant carte;
        public Joueur joueur;
        public EventAtqArgs2(Carte_Vivant carteVar, Joueur joueurVar)
        {
            carte = carteVar;
            joueur = joueurVar;
        }
    }
    /// <summary>
    /// Argument object for spells 6 and 7, carrying two players and no card.
    /// </summary>
    public class EventAtqArgs3 : EventArgs
    {
        public Joueur joueur1;
        public Joueur joueur2;
        public EventAtqArgs3(Joueur joueurVar1, Joueur joueurVar2)
        {
            joueur1 = joueurVar1;
            joueur2 = joueurVar2;
        }
    }

    /// <summary>
    /// Argument object carrying a single card; Activer uses it for most spell numbers, including
    /// the default case.
    /// </summary>
    public class EventArgs4 : EventArgs
    {
        public Carte carte;
        public EventArgs4(Carte carteVar)
        {
            carte = carteVar;
        }
    }

    /// <summary>
    /// Argument object for spells 11, 23 and 97: a card plus a flag.
    /// </summary>
    public class EventArgs5 : EventArgs
    {
        public Carte carte;
        /// <summary>
        /// Activer always sets this to true.
        /// </summary>
        public bool estCacher;
        public EventArgs5(Carte carteVar, bool bVar)
        {
            carte = carteVar;
            estCacher = bVar;
        }
    }
}
