/*
 * Shows the Light team's angel cards as a paged grid menu from which the player can view a card,
 * or call or hide one onto the field. The constructor builds its own Ange objects from the game
 * data and lays out page 1 as 15 slots (3 rows of 5, padded with dummy entries). It then appends a
 * fixed row of five buttons, so the menu always holds 20 entries addressed as ligne*5+colonne.
 * HandleInput moves a static cursor over that grid, skipping dummies, and routes button presses to
 * the focused card or button; the page handlers rebuild the same 20-entry layout for another page.
 * Draw composes the frame in the main render target, drawing the focused card last with its
 * control hints, then copies that target onto the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using XELibrary;
using DarkAndLight;

namespace DarkAndLight
{
    /// <summary>
    /// Navigation, drawing and selection all assume menuEntries holds the 3x5 card block followed
    /// by the five buttons, in that order.
    /// </summary>
    internal class AlliesScreenLight : XELibrary.MenuScreen
    {
		#region Variable
			/// <summary>
			/// Cursor and page are static, so they are shared by every instance of this screen and
			/// survive between openings. A new screen starts again on page 1.
			/// </summary>
			static int colonne = 0;
			/// <summary>
			/// colonne and ligne address the focused entry as ligne*NombreDeColonne+colonne; ligne
			/// 3 is the button row.
			/// </summary>
			static int ligne = 0;
			/// <summary>
			/// Five columns per row; both the index formula and the horizontal wrap use this.
			/// </summary>
			const int NombreDeColonne = 5;
			/// <summary>
			/// Four rows in all: three of cards plus the button row, which vertical movement also
			/// passes through.
			/// </summary>
			const int NombreDeLigne = 4;
			
			/// <summary>
			/// pageEcran counts from 1; NbrEcran is the page count set in the constructor, 0 when
			/// there are no cards.
			/// </summary>
			static int pageEcran = 1;
			static int NbrEcran = 0;
			
			/// <summary>
			/// Layout coordinates are in a fixed 1920x1080 space, used to centre the grid.
			/// </summary>
			Vector2 tailleEcran;
			int decalageHoriz;
			Vector2 tailleCarte;
			/// <summary>
			/// Horizontal gap in pixels between adjacent cards.
			/// </summary>
			static int espacementHoriz = 20;
			/// <summary>
			/// Vertical gap between card rows; it also places the button row below the third card
			/// row.
			/// </summary>
			const int ecartCarteDeck = 60;

	        /// <summary>
	        /// Static, so the first screen to load content creates it and later instances reuse it.
	        /// </summary>
	        static ContentManager content;
			Texture2D blankTexture;
			Etape etape;
			MenuEntry backMenuEntry;
			MenuEntry previousMenuEntry;
			MenuEntry nextMenuEntry;
			MenuEntry endMenuEntry;
			MenuEntry firstMenuEntry;
	        MessageBoxDarkenInfos msgBoxDarkenInfos;
			
	        /// <summary>
	        /// Cards in game data order; page p shows indices (p-1)*15 through p*15-1.
	        /// </summary>
	        List<Ange> LstAnges;
		#endregion

		public AlliesScreenLight(Etape etapeVar)
            : base("Light allies")
        {
            LstAnges = new List<Ange>();
			etape=etapeVar;
			pageEcran=1;
			tailleCarte.X=CardG.WidthFullHD;
			tailleCarte.Y=CardG.HeightFullHD;	
			tailleEcran.X=1920;
			tailleEcran.Y=1080;
			// Page count is the ceiling of count/15. For example, 31 cards give 2.067, which
			// floors to 2, and since the difference is nonzero the count becomes 3. With 30 cards
			// it stays at exactly 2.
			double division=(etape.jeu.gameData.cartesAnges.Count/15.0);
			NbrEcran=(int)Math.Floor(division);
			if ((NbrEcran-division)!=0)
				NbrEcran++;
						
			// LstAnges holds new Ange objects built from each game data entry, not the entries
			// themselves.
			for(int i=0;i<etape.jeu.gameData.cartesAnges.Count;i++)
				LstAnges.Add(new Ange((Ange)(etape.jeu.gameData.cartesAnges[i])));
				
			// Every card starts inactive, and each card entry's plain Selected event (raised by
			// the right trigger) opens the viewer.
			for(int i=0;i<LstAnges.Count;i++)
			{
                LstAnges[i].active = false;
                LstAnges[i].carte_g.Selected += cardMenuEntrySelected;
                // Call and Hide handlers are attached only in the Light theme; otherwise A and X
                // on a card raise events this screen does not handle.
                if (PlatformerGame.jeu.Theme == ThemeDeJeu.Light)
                {
                    LstAnges[i].carte_g.SelectedA+=cardMenuEntrySelectedA;
                    LstAnges[i].carte_g.SelectedX+=cardCallSelectedHide;
                }
			}
        
			// Centres a row of five cards: the offset is half of 1920 minus five card widths and
			// four 20-pixel gaps.
			decalageHoriz=(int)(tailleEcran.X-((tailleCarte.X)*NombreDeColonne+espacementHoriz*(NombreDeColonne-1)))/2;
			// Builds page 1. Slot i*5+j takes card i*5+j or a dummy, so indices stay aligned with
			// the cursor formula even with fewer than 15 cards.
			for(int i=0;i<3;i++)
			{
		    	for(int j=0;j<NombreDeColonne;j++)
				{
					if(i*NombreDeColonne+j<LstAnges.Count)
					{
						LstAnges[i*NombreDeColonne+j].carte_g.Position.X=j*(tailleCarte.X+espacementHoriz)+decalageHoriz;
                        // Row i sits at i*(card height+60) below a top margin of twice EcartV.
                        LstAnges[i*NombreDeColonne+j].carte_g.Position.Y=i*(tailleCarte.Y+ecartCarteDeck)+GameParameters.EcartV*2 ;
                    
						MenuEntries.Add(LstAnges[i*NombreDeColonne+j].carte_g);
					}
					else
					{
						// Dummies hold a grid slot but are skipped by the navigation loops.
						MenuEntries.Add(new MenuEntryDummy("", new Vector2(0, 0)));
					}
				}
			}
            Vector2 position = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
		    position.X = decalageHoriz;
		    // The button row sits where a fourth card row would be, starting at the grid's left
		    // edge.
		    position.Y = 3*(tailleCarte.Y+ecartCarteDeck)+GameParameters.EcartV*2;
        	backMenuEntry = new MenuEntry("Return",position);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
		    
            // Buttons are 160 pixels apart. Their order (Return, First, Last, Previous, Next)
            // fixes which column each occupies in row 3.
            position.X+=160;
			firstMenuEntry=new MenuEntry("First",position);
            firstMenuEntry.Selected+=firstDeckMenuEntrySelected;
			MenuEntries.Add(firstMenuEntry);
            position.X+=160;    
			endMenuEntry=new MenuEntry("Last",position);
            endMenuEntry.Selected+=endDeckMenuEntrySelected;
			MenuEntries.Add(endMenuEntry);
            position.X+=160;
			previousMenuEntry = new MenuEntry("Previous",position);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
			MenuEntries.Add(previousMenuEntry);
            position.X+=160;
			nextMenuEntry = new MenuEntry("Next",position);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
			MenuEntries.Add(nextMenuEntry);

            // One info box, reused in Draw for all three hints by changing its message and
            // position.
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);
		}
		
		public override void LoadContent()
		{
	       	// Guards the static field so later screens reuse the first ContentManager.
	       	if (content == null)
	       		content = new ContentManager(ScreenManager.Game.Services, "Content");

      		// The blank texture is passed to each hint box drawn in Draw.
      		blankTexture = content.Load<Texture2D>("Textures\\blank");
      	}
		
    	/// <summary>
    	/// Each direction first moves the cursor with wrap-around, then searches the row for a
    	/// non-dummy entry. When a whole row is dummies, the loop moves to another row; row 3
    	/// always holds five buttons, so the search ends.
    	/// </summary>
    	public override void HandleInput(InputState input)
    	{
        	if (input == null)
            	throw new ArgumentNullException("input null");
        	
        	// Steps one column left (0 wraps to 4), then scans leftwards from there to column 0.
        	// If nothing real is found, bas_mvt moves ligne back one row (0 wraps to 3) and the
        	// scan repeats from the same column.
        	if (input.IsMenuLeft(ControllingPlayer))
			{
				gauche_mvt();
				bool verif=false;
				while (!verif)
				{
					// The leftward scan stops at column 0 and does not wrap, unlike the other
					// three directions.
					for(int i=colonne;i>=0;i--)
					{
						if(!(menuEntries[ligne*NombreDeColonne+i] is MenuEntryDummy))
						{
							colonne=i;
							verif=true;
							break;
						}
					}
					if(verif) break;
					bas_mvt();
				}
			}
        	// Steps right, then scans all five columns from the new one with wrap. For example, on
        	// a row whose only cards are in columns 0 and 1, moving right from 1 scans 2, 3, 4, 0
        	// and lands on 0.
        	if (input.IsMenuRight(ControllingPlayer))
			{
				droite_mvt();
				bool verif=false;
				while (!verif)
				{
					for(int i=colonne;i<colonne+NombreDeColonne;i++)
					{
						int j=(i)%NombreDeColonne;
						if(!(menuEntries[ligne*NombreDeColonne+j] is MenuEntryDummy))
						{
							colonne=j;
							verif=true;
							break;						
						}
					}
					if(verif) break;
					bas_mvt();
				}
			}
        	// Up calls bas_mvt, which decrements ligne; since ligne grows downward on screen, this
        	// moves up. Empty rows keep moving up, and row 0 wraps to the button row.
        	if (input.IsMenuUp(ControllingPlayer))
			{
				bas_mvt();
				bool verif=false;
				while (!verif)
				{
					for(int i=colonne;i<colonne+NombreDeColonne;i++)
					{
						int j=(i)%NombreDeColonne;
						if(!(menuEntries[ligne*NombreDeColonne+j] is MenuEntryDummy))
						{
							colonne=j;
							verif=true;
							break;						
						}
					}
					if(verif) break;
					bas_mvt();
				}
	        }
        	// Down calls haut_mvt, which increments ligne and wraps 3 to 0, continuing down past
        	// empty rows.
        	if (input.IsMenuDown(ControllingPlayer))
			{
				haut_mvt();
				bool verif=false;
				while (!verif)
				{
					for(int i=colonne;i<colonne+NombreDeColonne;i++)
					{
						int j=(i)%NombreDeColonne;
						if(!(menuEntries[ligne*NombreDeColonne+j] is MenuEntryDummy))
						{
							colonne=j;
							verif=true;
							break;						
						}
					}
					if(verif) break;
					haut_mvt();
				}
	        }
			// Shoulder buttons page through the cards by calling the same handlers as the Next and
			// Previous buttons.
			PlayerIndex playerIndex;
			if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
            {
                nextDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }
			if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex))
            {
            	previousDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }
			// On a card, RT raises Selected (viewer), X raises SelectedX and A raises SelectedA;
			// only the first of these pressed in that order is handled per frame.
			if(menuEntries[ligne*NombreDeColonne+colonne] is CardG)
			{
				if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
	            {
	                menuEntries[ligne*NombreDeColonne+colonne].OnSelectEntry(playerIndex);
	            }
				else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
	            {
	                ((CardG)menuEntries[ligne*NombreDeColonne+colonne]).OnSelectX(playerIndex);
	            }
				else if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
	            {
	                ((CardG)menuEntries[ligne*NombreDeColonne+colonne]).OnSelectA(playerIndex);
	            }
			}
			else
			{
				// On a button, A raises its Selected event; for example, "Last" runs
				// endDeckMenuEntrySelected.
				if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
	            {
	                menuEntries[ligne*NombreDeColonne+colonne].OnSelectEntry(playerIndex);
	            }
			}

			// B backs out through OnCancel whatever has focus.
			if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
           		OnCancel(playerIndex);
            }
		}
        /// <summary>
        /// Moves the column right, wrapping 4 to 0.
        /// </summary>
        private void droite_mvt()
        {
            colonne++;
            colonne %= NombreDeColonne;
        }
        private void gauche_mvt()
        {
            colonne--;
            if (colonne < 0)
                colonne = NombreDeColonne - 1;
        }
        /// <summary>
        /// Increments ligne (downward on screen), wrapping 3 to 0.
        /// </summary>
        private void haut_mvt()
        {
            ligne++;
            ligne %= NombreDeLigne;
        }
        /// <summary>
        /// Decrements ligne (upward on screen), wrapping 0 to 3.
        /// </summary>
        private void bas_mvt()
        {
            ligne--;
            if (ligne < 0)
                ligne = NombreDeLigne - 1;
        }
    	public override void Draw(GameTime gameTime)
    	{
        	SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
        	SpriteFont font = ScreenManager.Font;
        	ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
			ScreenManager.GraphicsDevice.Clear(Color.White);
            
			// Page indicator such as "2/3", centred horizontally on the 1920-wide layout.
			string pageEcranString = pageEcran.ToString() + "/" + NbrEcran.ToString(); 
			
            Vector2 pageEcranPos=new Vector2(0, GameParameters.EcartV);
			pageEcranPos.X = (1920 - font.MeasureString(pageEcranString).X)/2;
			
        	spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			
        	// A black full-screen background, then a white panel inset by EcartH on each side and
        	// by half of EcartV at top and bottom.
        	spriteBatch.Draw(PlatformerGame.BlackTexture,new Rectangle(0,0,(int)GameParameters.Screen.X,(int)GameParameters.Screen.Y),Color.White);
            spriteBatch.Draw(PlatformerGame.WhiteTexture, new Rectangle((int)GameParameters.EcartH, (int)GameParameters.EcartV/2,
                (int)(GameParameters.Screen.X - GameParameters.EcartH*2), (int)(GameParameters.Screen.Y - GameParameters.EcartV)), Color.White);
			spriteBatch.DrawString(font,pageEcranString,pageEcranPos,Color.Black);
			// The focused card is held back and drawn after the loop so it appears above its
			// neighbours.
			CardG carteDemandee=null;
			for (int i=0;i<menuEntries.Count;i++)
			{
				if(menuEntries[i] is CardG)
				{
					if(i==ligne*NombreDeColonne+colonne)
						carteDemandee=(CardG)menuEntries[i];
					else
						((CardG)menuEntries[i]).DrawInDeckConstruction(this, menuEntries[i].Position, false, gameTime);
				}
				else
				{
					// For buttons and dummies, the third argument marks the focused entry.
					if(i==ligne*NombreDeColonne+colonne)
						menuEntries[i].Draw(this, menuEntries[i].Position, true, gameTime);
					else
						menuEntries[i].Draw(this, menuEntries[i].Position, false, gameTime);
				}
			}
            
            // Spacing between hint boxes: the second hint row is 55 pixels lower and the second
            // column 320 pixels to the right.
            int ecartY = 55;
            int ecartX = 320;
			if(!(carteDemandee==null))
			{
				carteDemandee.DrawInDeckConstruction(this, carteDemandee.Position, true, gameTime);
                
                // Hints appear only when a card has focus: Call with the A icon, Hide with X below
                // it, and View with RT beside Hide.
                msgBoxDarkenInfos.Message =  "Call";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                msgBoxDarkenInfos.Draw(spriteBatch,PlatformerGame.ABoutton, font, blankTexture);
                msgBoxDarkenInfos.Message = "Hide";
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecartY;
                msgBoxDarkenInfos.Draw(spriteBatch,PlatformerGame.XBoutton, font, blankTexture);

                msgBoxDarkenInfos.Message = "View";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X+ecartX;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecartY;
                msgBoxDarkenInfos.Draw(spriteBatch,PlatformerGame.RTBoutton, font, blankTexture);
				
			}		
        	spriteBatch.End();
      		// Unbinds the render target so the next pass draws to the back buffer, where the
      		// finished frame is copied into mainRenderRegion.
      		ScreenManager.GraphicsDevice.SetRenderTarget(null);
      		ScreenManager.GraphicsDevice.Clear(Color.White);         
            // Applies the effetNothing pass before the opaque copy of the render target.
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
    		spriteBatch.End();
    	}
				
		/// <summary>
		/// Goes back one page, stopping at 1, puts the cursor at the top-left, and rebuilds the 20
		/// entries as the constructor does.
		/// </summary>
		void previousDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
			pageEcran--;
			if (pageEcran<1)
				pageEcran=1;
			
			colonne=0;
			ligne=0;
			
			// Clearing also discards the old buttons; new ones are created below, so the list
			// again has 15 slots followed by 5 buttons.
			menuEntries.Clear();
			
			int k;
			for(int i=0;i<3;i++)
			{
		    	for(int j=0;j<NombreDeColonne;j++)
				{
					// Each page adds 15 to the slot index: on page 2, row 1 column 3 gives 5+3+15
					// = 23.
					k=i*NombreDeColonne+j+(pageEcran-1)*NombreDeColonne*3;
					if(k<LstAnges.Count)
                    {
						LstAnges[k].carte_g.Position.X=j*(tailleCarte.X+espacementHoriz)+decalageHoriz;
                        LstAnges[k].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
				
   					    menuEntries.Add(LstAnges[k].carte_g);
                    }
					else
					{
						menuEntries.Add(new MenuEntryDummy("", new Vector2(0, 0)));
					}
				}
			}
            // Button row placement and spacing match the constructor, so each button keeps its
            // column across pages.
            Vector2 position = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
		    position.X = decalageHoriz;
		    position.Y = 3*(tailleCarte.Y+ecartCarteDeck)+GameParameters.EcartV*2;
			
			backMenuEntry=new MenuEntry("Return",position);
            backMenuEntry.Selected+=OnCancel;
			menuEntries.Add(backMenuEntry);
		    
            position.X+=160;
		    
			firstMenuEntry=new MenuEntry("First",position);
            firstMenuEntry.Selected+=firstDeckMenuEntrySelected;
			MenuEntries.Add(firstMenuEntry);
            position.X+=160;
		    
			endMenuEntry=new MenuEntry("Last",position);
            endMenuEntry.Selected+=endDeckMenuEntrySelected;
			MenuEntries.Add(endMenuEntry);
            position.X+=160;
			
			previousMenuEntry = new MenuEntry("Previous",position);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
			MenuEntries.Add(previousMenuEntry);
            position.X+=160;
			
			nextMenuEntry = new MenuEntry("Next",position);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
			MenuEntries.Add(nextMenuEntry);
        }		
		/// <summary>
		/// Goes forward one page and rebuilds the same 20-entry layout with the cursor at the
		/// top-left.
		/// </summary>
		void nextDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
			pageEcran++;
			// The page is clamped to the last page rather than wrapping around, and to 1 when
			// there are no cards.
			if (pageEcran>NbrEcran)
				pageEcran=NbrEcran;
			if (pageEcran<1)
				pageEcran=1;

			colonne=0;
			ligne=0;
		
			// Rebuilding after the clamp means pressing Next on the last page redraws that page
			// and resets the cursor.
			menuEntries.Clear();
			int k;
			for(int i=0;i<3;i++)
			{
		    	for(int j=0;j<NombreDeColonne;j++)
				{
					// Same page offset as the other handlers: slot i*5+j plus 15 per page before
					// the current one.
					k=i*NombreDeColonne+j+(pageEcran-1)*NombreDeColonne*3;
					if(k<LstAnges.Count)
                    {
						LstAnges[k].carte_g.Position.X=j*(tailleCarte.X+espacementHoriz)+decalageHoriz;
                        LstAnges[k].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
					
                        MenuEntries.Add(LstAnges[k].carte_g);
                    }
					else
					{
						MenuEntries.Add(new MenuEntryDummy("", new Vector2(0, 0)));
					}
				}
			}

            Vector2 position = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
		    position.X = decalageHoriz;
		    position.Y = 3*(tailleCarte.Y+ecartCarteDeck)+GameParameters.EcartV*2;
			
			backMenuEntry=new MenuEntry("Return",position);
            backMenuEntry.Selected+=OnCancel;
			MenuEntries.Add(backMenuEntry);
            position.X += 160;
		    
			firstMenuEntry=new MenuEntry("First",position);
            firstMenuEntry.Selected+=firstDeckMenuEntrySelected;
			MenuEntries.Add(firstMenuEntry);
            position.X += 160;
		    
			endMenuEntry=new MenuEntry("Last",position);
            endMenuEntry.Selected+=endDeckMenuEntrySelected;
			MenuEntries.Add(endMenuEntry);
            position.X += 160;
			
			previousMenuEntry = new MenuEntry("Previous",position);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
			MenuEntries.Add(previousMenuEntry);
            position.X += 160;
			
			nextMenuEntry = new MenuEntry("Next",position);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
			MenuEntries.Add(nextMenuEntry);			
        }
        /// <summary>
        /// Jumps to the last page, using page 1 when NbrEcran is 0, and rebuilds the layout.
        /// </summary>
        void endDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
			pageEcran=NbrEcran;
			if (pageEcran<1)
				pageEcran=1;
			
			colonne=0;
			ligne=0;

			menuEntries.Clear();
			int element;
			for(int i=0;i<(NombreDeLigne-1);i++)
			{
		    	for(int j=0;j<NombreDeColonne;j++)
				{
					// Writes the per-page offset with NombreDeLigne-1, which equals the three card
					// rows, so it matches the factor of 3 used elsewhere.
					element=i*NombreDeColonne+j+(pageEcran-1)*NombreDeColonne*(NombreDeLigne-1);
					if(element<LstAnges.Count)
                    {
						LstAnges[element].carte_g.Position.X=j*(tailleCarte.X+espacementHoriz)+decalageHoriz;
                        LstAnges[element].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
					
                        MenuEntries.Add(LstAnges[element].carte_g);
                    }
					else
					{
						MenuEntries.Add(new MenuEntryDummy("", new Vector2(0, 0)));
					}
				}
			}

            Vector2 position = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
		    position.X = decalageHoriz;
		    position.Y = 3*(tailleCarte.Y+ecartCarteDeck)+GameParameters.EcartV*2;
			
			backMenuEntry=new MenuEntry("Return",position);
            backMenuEntry.Selected+=OnCancel;
			MenuEntries.Add(backMenuEntry);
            position.X += 160;
		    
			firstMenuEntry=new MenuEntry("First",position);
            firstMenuEntry.Selected+=firstDeckMenuEntrySelected;
			MenuEntries.Add(firstMenuEntry);
            position.X += 160;
		    
			endMenuEntry=new MenuEntry("Last",position);
            endMenuEntry.Selected+=endDeckMenuEntrySelected;
			MenuEntries.Add(endMenuEntry);
            position.X += 160;
			
			previousMenuEntry = new MenuEntry("Previous",position);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
			MenuEntries.Add(previousMenuEntry);
            position.X += 160;
			
			nextMenuEntry = new MenuEntry("Next",position);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
			MenuEntries.Add(nextMenuEntry);        
        }
        /// <summary>
        /// Returns to page 1 and rebuilds with no index offset.
        /// </summary>
        void firstDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
			pageEcran=1;
			
			colonne=0;
			ligne=0;
			
			menuEntries.Clear();
			int k;
			for(int i=0;i<3;i++)
			{
		    	for(int j=0;j<NombreDeColonne;j++)
				{
					k=i*NombreDeColonne+j+(pageEcran-1)*NombreDeColonne*3;
					if(k<LstAnges.Count)
                    {
					    LstAnges[k].carte_g.Position.X=j*(tailleCarte.X+espacementHoriz)+decalageHoriz;
                        LstAnges[k].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
				   
                        menuEntries.Add(LstAnges[k].carte_g);
                    }
					else
					{
						menuEntries.Add(new MenuEntryDummy("", new Vector2(0, 0)));
					}
				}
			}

            Vector2 position = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
		    position.X = decalageHoriz;
		    position.Y = 3*(tailleCarte.Y+ecartCarteDeck)+GameParameters.EcartV*2;
			
			backMenuEntry=new MenuEntry("Return",position);
            backMenuEntry.Selected+=OnCancel;
			MenuEntries.Add(backMenuEntry);
            position.X += 160;
		    
			firstMenuEntry=new MenuEntry("First",position);
            firstMenuEntry.Selected+=firstDeckMenuEntrySelected;
			MenuEntries.Add(firstMenuEntry);
            position.X += 160;
		    
			endMenuEntry=new MenuEntry("Last",position);
            endMenuEntry.Selected+=endDeckMenuEntrySelected;
			MenuEntries.Add(endMenuEntry);
            position.X += 160;
			
			previousMenuEntry = new MenuEntry("Previous",position);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
			MenuEntries.Add(previousMenuEntry);
            position.X += 160;
			
			nextMenuEntry = new MenuEntry("Next",position);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
			MenuEntries.Add(nextMenuEntry);
        }
		
	    /// <summary>
	    /// Opens AfficheCarteBoxScreen for the selected card entry, added above this screen for the
	    /// same player.
	    /// </summary>
	    public void cardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AfficheCarteBoxScreen afficheCarteBoxScreen=new AfficheCarteBoxScreen((CardG)sender);
		    ScreenManager.AddScreen(afficheCarteBoxScreen, e.PlayerIndex); 

		}
        /// <summary>
        /// Call acts only on a card whose Ange is not active. It sets the card's owner to the
        /// active Light player, then places the copy that isPresentCopy returns for the card's
        /// name, passing false. The screen exits only when placement returns true; otherwise it
        /// stays open.
        /// </summary>
        public void cardMenuEntrySelectedA(object sender, PlayerIndexEventArgs e)
        {
            CardG cg = (CardG)sender; 
            if (!((Ange)cg.carte).active)
            {
                cg.carte.joueur = etape.jeu.equipeLight.JoueurActif();
                if (etape.jeu.equipeLight.JoueurActif().PoserSurTerrainCarteAngeDemon(PlatformerGame.jeu.gameData.allCards.isPresentCopy(cg.carte.Nom), false))
                {
                    ExitScreen();
                }
            }
        }
        /// <summary>
        /// Hide follows the same steps as Call but passes true as the placement flag.
        /// </summary>
        public void cardCallSelectedHide(object sender, PlayerIndexEventArgs e)
        {
            CardG cg = (CardG)sender;
            if (!((Ange)cg.carte).active)
            {
                cg.carte.joueur = etape.jeu.equipeLight.JoueurActif();
                // As in Call, a failed placement leaves this screen open with the cursor
                // unchanged.
                if (etape.jeu.equipeLight.JoueurActif().PoserSurTerrainCarteAngeDemon(PlatformerGame.jeu.gameData.allCards.isPresentCopy(cg.carte.Nom), true))
                {
                    ExitScreen();
                }
            }            
        }
	}
}
