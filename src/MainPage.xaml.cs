/*
 * Runs a blackjack round against a dealer on a phone page and keeps a cash balance across rounds.
 * Deck taps drive play: a round's first tap resets and deals two cards to the player, plus one
 * visible and one face-down card to the dealer, and later taps hit until the player stands or
 * busts. Standing plays out the dealer, and CheckForWinner settles what is left. Cards are
 * shuffled bitmaps whose URI number CardValue turns into points, and dealt cards go back into the
 * pile before each new round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Tasks;

namespace BlackJackMe
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Six image slots per side; positions wrap modulo the slot count, so a seventh card would
        /// reuse the first slot.
        /// </summary>
        List<Image> myDeck = new List<Image>();
        List<Image> opponentsDeck = new List<Image>();
        /// <summary>
        /// mainDeck is the draw pile, always read from index 0; dealtCards holds every card taken
        /// from it during the round so ResetValues can return them.
        /// </summary>
        List<BitmapImage> mainDeck = new List<BitmapImage>();
        List<BitmapImage> dealtCards = new List<BitmapImage>();
        /// <summary>
        /// firsttap means the next deck tap starts a new round, and every settling path sets it
        /// back to true. op2nd means the dealer's next draw replaces the face-down card.
        /// </summary>
        bool firsttap = true;
        bool op2nd = true;

        /// <summary>
        /// Becomes true after the opening deal, so later taps take the hit branch.
        /// </summary>
        bool gameon = false;

        /// <summary>
        /// Count of cards placed for each side, used as the slot index.
        /// </summary>
        int myPos = 0;
        int opPos = 0;

        /// <summary>
        /// Holds the number parsed from the latest card's URI; every draw shares it.
        /// </summary>
        int cardNumber = 0;
        int myScore = 0;

        /// <summary>
        /// These flags mark outcomes already settled, so CheckForWinner skips comparing totals.
        /// </summary>
        bool opwon = false;
        bool blackjack = false;
        int opponentsScore = 0;

        bool ibusted = false;
        bool hebusted = false;

        bool istand = false;
        bool opstands = false;

        /// <summary>
        /// While hadace is set, myScore is the total with one ace as 11 and my2ndScore the total
        /// with it as 1; the dealer pair below works the same way.
        /// </summary>
        bool hadace = false;
        int my2ndScore = 0;

        bool ophadace = false;
        int op2ndScore = 0;

        /// <summary>
        /// cash persists across rounds; currentbet moves in steps of 5 and is clamped to 100 when a
        /// round starts.
        /// </summary>
        int cash = 500;
        int currentbet = 5;

        /// <summary>
        /// Set by dbl_Click; makes the next hit stand on its own.
        /// </summary>
        bool dblpressed = false;

        

        
        // Constructor
        public MainPage()
        {
            // InitializeLists needs the named image controls, which exist only after
            // InitializeComponent.
            InitializeComponent();
            InitializeLists();
            SetUpRules();
        }

        /// <summary>
        /// Returns the per-round state to its start values, clears every card slot and score text,
        /// then returns dealt cards and reshuffles. cash, currentbet and firsttap are left as they
        /// are.
        /// </summary>
        private void ResetValues()
        {
            
            istand = false;
            gameon = false;
            myPos = 0;
            opPos = 0;
            hebusted = false;
            opstands = false;
            hadace = false;
            cardNumber = 0;
            myScore = 0;
            dblpressed = false;
            opponentsScore = 0;
            ibusted = false;
            op2nd = true;
            blackjack = false;
            opwon = false;

            ophadace = false;
            op2ndScore = 0;

            foreach (var item in myDeck)
            {
                item.Source = null;
            }
            foreach (var item in opponentsDeck)
            {
                item.Source = null;
            }

            myPoints.Text = "";
            hisPoints.Text = "";

            // Returning dealtCards keeps the pile at 52 across rounds; ShuffleList empties the
            // list it gets, so its result must be reassigned.
            mainDeck.AddRange(dealtCards);
            dealtCards.Clear();
            mainDeck = ShuffleList(mainDeck);
        }

        /// <summary>
        /// Binds the six player and six dealer slots in screen order, then builds 52 bitmaps with
        /// URIs Cards/1.png to Cards/52.png and shuffles them once.
        /// </summary>
        private void InitializeLists()
        {
            myDeck.Add(myDeck1);
            myDeck.Add(myDeck2);
            myDeck.Add(myDeck3);
            myDeck.Add(myDeck4);
            myDeck.Add(myDeck5);
            myDeck.Add(myDeck6);

            opponentsDeck.Add(opDeck1);
            opponentsDeck.Add(opDeck2);
            opponentsDeck.Add(opDeck3);
            opponentsDeck.Add(opDeck4);
            opponentsDeck.Add(opDeck5);
            opponentsDeck.Add(opDeck6);

            BitmapImage[] tmp = new BitmapImage[52];
            for (int i = 1; i < 53; i++)
            {
                tmp[i-1] = new BitmapImage();
                tmp[i - 1].UriSource = new Uri("Cards/" + i.ToString() + ".png", UriKind.Relative);
            }
            // ShuffleList takes a List, so the array round-trips through ToList and ToArray.
            tmp = ShuffleList(tmp.ToList()).ToArray();
            for (int i = 0; i < 52; i++)
            {
                mainDeck.Add(tmp[i]);
            }
        }

        /// <summary>
        /// Appends to whatever text the Rules block already holds, so each call adds the line
        /// again.
        /// </summary>
        private void SetUpRules()
        {
            Rules.Text += Environment.NewLine + " Dealer must stand on 17 and must draw on 16." + Environment.NewLine;
        }

        /// <summary>
        /// Moves a random element of inputList into a new list until inputList is empty, so the
        /// caller's list is consumed. A new Random is created on each call.
        /// </summary>
        private List<E> ShuffleList<E>(List<E> inputList)
        {
            List<E> randomList = new List<E>();
            Random r = new Random();
            int randomIndex = 0;
            while (inputList.Count > 0)
            {
                randomIndex = r.Next(0, inputList.Count);
                randomList.Add(inputList[randomIndex]);
                inputList.RemoveAt(randomIndex);
            }
            return randomList;
        }

        /// <summary>
        /// Shows the bet buttons again after a tie in CheckForWinner.
        /// </summary>
        private void EnableButns()
        {
            DealBTN.Visibility = System.Windows.Visibility.Visible;
            ClearBTN.Visibility = System.Windows.Visibility.Visible;
        }

        
        

        /// <summary>
        /// Handles every deck tap. The round's first tap resets and shows stand and double; while
        /// gameon is false the tap performs the opening deal; after that, until the player stands,
        /// each tap is one hit.
        /// </summary>
        private void Deck_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (firsttap)
            {
                ResetValues();
                win.Text = "";
                LockButtonz();
                StandBTN.Visibility = System.Windows.Visibility.Visible;
                firsttap = !firsttap;
                dbl.Visibility=System.Windows.Visibility.Visible;

                // Doubling can push the bet past 100 for one round; it is clamped back here when
                // the next round starts.
                if (currentbet > 100)
                {
                    currentbet = 100;
                    bet.Text = currentbet.ToString();
                }

            }

            if (!gameon)
            {
                //first it distributes 2 cards to the player
                myDeck[myPos % myDeck.Count].Source = mainDeck[0];
                //find out and add its value to total
                if (!Int32.TryParse(mainDeck[0].UriSource.ToString().Substring(6, 2), out cardNumber))
                {
                    // The URI text starts with "Cards/", so the card number begins at index 6. For
                    // "Cards/23.png" two characters parse as 23; for "Cards/7.png" they are "7.",
                    // TryParse fails, and this one-character fallback yields 7.
                    cardNumber = Int32.Parse(mainDeck[0].UriSource.ToString().Substring(6, 1));
                }
                var val = CardValue(cardNumber);
                // An ace starts the soft pair: 11 in myScore and 1 in my2ndScore.
                if (val == 11)
                {
                    hadace = true;
                    my2ndScore = 1;
                    myScore = 11;
                }
                else
                {
                    myScore += val;
                }
                myPos++;

                myDeck[myPos % myDeck.Count].Source = mainDeck[1];
                if (!Int32.TryParse(mainDeck[1].UriSource.ToString().Substring(6, 2), out cardNumber))
                {
                    cardNumber = Int32.Parse(mainDeck[1].UriSource.ToString().Substring(6, 1));
                }
                val = CardValue(cardNumber);
                if (val == 11)
                {
                    // Two aces count one as 11 and one as 1, giving 12, with 2 as the all-ones
                    // total.
                    if (hadace)
                    {
                        myScore = 12;
                        my2ndScore = 2;
                    }
                    else
                    {
                        my2ndScore = myScore + 1;
                        myScore += 11;
                    }
                    hadace = true;
                }
                else
                {
                    if (hadace)
                    {
                        // After an opening ace, a 7 makes my2ndScore 8 and myScore 18, shown as
                        // "18(8)".
                        my2ndScore += val;

                    }
                    myScore += val;
                }
                myPos++;

                // Only the opening two cards can set blackjack; CheckifWon below pays it at once.
                if (myScore == 21)
                {
                    blackjack = true;
                }

                if (!hadace) myPoints.Text = myScore.ToString();
                else myPoints.Text = String.Format("{0}({1})", myScore, my2ndScore);

                // The opening player cards are recorded in dealtCards before removal, so ResetValues can
                // return them to the deck.
                dealtCards.Add(mainDeck[0]);
                dealtCards.Add(mainDeck[1]);
                // Both removals use index 0 because the second card moves to the front once the
                // first is removed.
                mainDeck.RemoveAt(0);
                mainDeck.RemoveAt(0);

                //then it distributes 2 cards to the operator
                opponentsDeck[opPos % opponentsDeck.Count].Source = mainDeck[0];
                //find out and add its value to total

                if (!Int32.TryParse(mainDeck[0].UriSource.ToString().Substring(6, 2), out cardNumber))
                {
                    cardNumber = Int32.Parse(mainDeck[0].UriSource.ToString().Substring(6, 1));
                }
                val = CardValue(cardNumber);
                if (val == 11)
                {
                    ophadace = true;
                    op2ndScore = 1;
                    opponentsScore = 11;
                }
                else
                {
                    opponentsScore += val;
                }

                opPos++;
                // The face-down slot shows only a back image: no card is drawn and opPos is not
                // advanced, so the dealer's next real card lands in this slot.
                opponentsDeck[opPos % opponentsDeck.Count].Source = new BitmapImage(new Uri("/BlacKJackMe;component/backones/back.png", UriKind.Relative));

                if (opponentsScore > 21)
                {
                    hebusted = true;
                }

                if (opponentsScore == 21)
                {
                    opwon = true;
                }

                hisPoints.Text = opponentsScore.ToString();

                dealtCards.Add(mainDeck[0]);
                mainDeck.RemoveAt(0);

                // After a blackjack firsttap is already true, so the next tap resets before
                // dealing even though gameon flips here.
                CheckifWon();
                gameon = !gameon;
            }


            else if (!istand)
            {
                
                
                // Doubling is offered only before the first hit.
                dbl.Visibility = System.Windows.Visibility.Collapsed;

                myDeck[myPos % myDeck.Count].Source = mainDeck[0];
                if (!Int32.TryParse(mainDeck[0].UriSource.ToString().Substring(6, 2), out cardNumber))
                {
                    cardNumber = Int32.Parse(mainDeck[0].UriSource.ToString().Substring(6, 1));
                }
                var val = CardValue(cardNumber);
                if (val == 11)
                {
                    if (hadace)
                    {
                        // Another ace with a soft hand: if 11 more would pass 21 the hand first
                        // drops to its hard total, then the ace counts 11 if that fits, else 1.
                        // Example: 15(5) plus an ace gives 26, so myScore becomes 5, 5 + 11 = 16
                        // fits, and the result is 16(6).
                        if (myScore + 11 > 21)
                        {
                            myScore = my2ndScore;
                        }
                        if (myScore + 11 > 21)
                        {
                            if (myScore + 1 > 21)
                            {
                                ibusted = true;
                            }
                            else
                            {
                                myScore++;
                                my2ndScore++;
                            }
                        }
                        else
                        {
                            my2ndScore = myScore + 1;
                            myScore += val;
                        }
                    }
                    else
                    {
                        my2ndScore = myScore + 1;
                        myScore += val;
                    }
                    hadace = true;
                }
                else
                {
                    if (hadace)
                    {
                        my2ndScore += val;

                    }
                    myScore += val;
                }
                myPos++;
                dealtCards.Add(mainDeck[0]);
                mainDeck.RemoveAt(0);

                // Over 21 with an ace falls back to the hard total: 18(8) plus 10 makes 28, and
                // my2ndScore 18 becomes the score. The hand busts only when the hard total also
                // passes 21.
                if (myScore > 21)
                {
                    if (hadace)
                    {
                        if (my2ndScore > 21)
                        {
                            ibusted = true;

                        }
                        else
                        {
                            myScore = my2ndScore;
                        }
                    }
                    else
                    {
                        ibusted = true;
                    }
                }
                // Once the soft total has fallen to the hard one, a single number is shown.
                if (!hadace || myScore == my2ndScore) myPoints.Text = myScore.ToString();
                else myPoints.Text = String.Format("{0}({1})", myScore, my2ndScore);

                CheckifBusted();
                // A doubled hand gets exactly one card and then stands, unless it busted.
                if (dblpressed && !ibusted)
                {
                    StandBTN_Click(StandBTN, e);
                }
            }
        }


        /// <summary>
        /// Hides the bet controls during a round so the stake cannot change mid-hand.
        /// </summary>
        private void LockButtonz()
        {
            DealBTN.Visibility = System.Windows.Visibility.Collapsed;
            ClearBTN.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Brings back the bet controls and hides stand when a round is settled.
        /// </summary>
        private void ShowButtonz()
        {
            StandBTN.Visibility = System.Windows.Visibility.Collapsed;
            DealBTN.Visibility = System.Windows.Visibility.Visible;
            ClearBTN.Visibility = System.Windows.Visibility.Visible;
        }

        private void CheckifBusted()
        {

            if (ibusted)
            {
                printFailure();
                firsttap = true;
            }
        }
        /// <summary>
        /// Takes away the bet; if that would drop below zero the balance is refilled to 500
        /// instead, so cash never goes negative here.
        /// </summary>
        private void printFailure()
        {
            win.Text = "You LOSE!";
            if (cash - currentbet < 0)
            {
                win.Text = "U failed so hard, u failed below 0. Thats a pity. Have some more cash though, we like your addiction";
                cash = 500;
            }
            else cash -= currentbet;

            firsttap = true;
            summarizecash();
            ShowButtonz();
        }

        /// <summary>
        /// Settles a player blackjack straight after the opening deal.
        /// </summary>
        private void CheckifWon()
        {
            if (blackjack)
            {
                printblackjack();
                firsttap = true;
            }
        }
        private void printblackjack()
        {
            win.Text = "BLACKJACK!";
            // A natural pays 3:2, rounded. For a bet of 5 the win is 5 + 2 = 7, as 2.5 rounds to
            // the even 2 under the default rounding.
            cash += currentbet + (int)Math.Round(currentbet/2.0);
            ShowButtonz();
            
            summarizecash();
        }
        /// <summary>
        /// Even-money win: the bet is added to cash.
        /// </summary>
        private void printwin()
        {
            firsttap = true;
            win.Text = "YOU WIN!";
            cash += currentbet;
            ShowButtonz();
            summarizecash();
        }

        /// <summary>
        /// Maps a card number to points: 1 to 4 give 11, which the callers treat as an ace, 5 to 20
        /// give 10, then each later block of four drops by one, down to 2 for 49 to 52. Any other
        /// number gives 0.
        /// </summary>
        private int CardValue(int cardNumber)
        {
            int val = 0;
            #region score declarer
            if (cardNumber >= 1 && cardNumber <= 4)
            {
                val = 11;
            }
            if (cardNumber >= 5 && cardNumber <= 20)
            {
                val = 10;
            }
            if (cardNumber >= 21 && cardNumber <= 24)
            {
                val = 9;
            }
            if (cardNumber >= 25 && cardNumber <= 28)
            {
                val = 8;
            }
            if (cardNumber >= 29 && cardNumber <= 32)
            {
                val = 7;
            }
            if (cardNumber >= 33 && cardNumber <= 36)
            {
                val = 6;
            }
            if (cardNumber >= 37 && cardNumber <= 40)
            {
                val = 5;
            }
            if (cardNumber >= 41 && cardNumber <= 44)
            {
                val = 4;
            }
            if (cardNumber >= 45 && cardNumber <= 48)
            {
                val = 3;
            }
            if (cardNumber >= 49 && cardNumber <= 52)
            {
                val = 2;
            }
            #endregion
            return val;
        }

        /// <summary>
        /// Plays the dealer's hand. The first pass, guarded by op2nd, puts a real card in the
        /// face-down slot; later passes fill new slots. The loop ends when the dealer reaches 17,
        /// busts, or has 21 against a player who has not, and whatever stays unsettled goes to
        /// CheckForWinner.
        /// </summary>
        private void StandBTN_Click(object sender, RoutedEventArgs e)
        {
            istand = true;
            while (!opstands && !hebusted && !opwon)
            {
                if (op2nd)
                {
                    // opPos still points at the back-image slot, so this draw replaces it.
                    opponentsDeck[opPos % opponentsDeck.Count].Source = mainDeck[0];
                    if (!Int32.TryParse(mainDeck[0].UriSource.ToString().Substring(6, 2), out cardNumber))
                    {
                        cardNumber = Int32.Parse(mainDeck[0].UriSource.ToString().Substring(6, 1));
                    }
                    var val = CardValue(cardNumber);
                    if (val == 11)
                    {
                        // The dealer's second card follows the same two-card ace rules as the
                        // player's opening deal.
                        if (ophadace)
                        {
                            opponentsScore = 12;
                            op2ndScore = 2;
                        }
                        else
                        {
                            op2ndScore = opponentsScore + 1;
                            opponentsScore += val;
                        }
                        ophadace = true;
                    }
                    else
                    {
                        if (ophadace)
                        {
                            op2ndScore += val;
                        }
                        opponentsScore += val;
                    }
                    opPos++;

                    dealtCards.Add(mainDeck[0]);
                    mainDeck.RemoveAt(0);
                    op2nd = false;
                }
                else
                {
                    opponentsDeck[opPos % opponentsDeck.Count].Source = mainDeck[0];
                    if (!Int32.TryParse(mainDeck[0].UriSource.ToString().Substring(6, 2), out cardNumber))
                    {
                        cardNumber = Int32.Parse(mainDeck[0].UriSource.ToString().Substring(6, 1));
                    }
                    var val = CardValue(cardNumber);
                    if (val == 11)
                    {
                        // Further dealer aces follow the same rule as an ace on a player hit.
                        if (ophadace)
                        {
                            if (opponentsScore + 11 > 21)
                            {
                                opponentsScore = op2ndScore;
                            }
                            if (opponentsScore + 11 > 21)
                            {
                                if (opponentsScore + 1 > 21)
                                {
                                    hebusted = true;
                                }
                                else
                                {
                                    opponentsScore++;
                                    op2ndScore++;
                                }
                            }
                            else
                            {
                                op2ndScore = opponentsScore + 1;
                                opponentsScore += val;
                            }
                        }
                        else
                        {
                            op2ndScore = opponentsScore + 1;
                            opponentsScore += val;
                        }
                        ophadace = true;
                    }
                    else
                    {
                        if (ophadace)
                        {
                            op2ndScore += val;
                        }
                        opponentsScore += val;
                    }
                    opPos++;
                    dealtCards.Add(mainDeck[0]);
                    mainDeck.RemoveAt(0);
                }

                // Over 21 with an ace, the dealer's hand switches to the hard total, as the player's
                // does.
                if (opponentsScore > 21 && ophadace && op2ndScore <= 21)
                {
                    opponentsScore = op2ndScore;
                }
                // A dealer bust pays the player, and hebusted ends the loop and makes
                // CheckForWinner skip comparing totals.
                if (opponentsScore > 21)
                {
                    hebusted = true;
                    printwin();
                }
                // The dealer stops at 17 or above. This check also runs after the hidden card, so a
                // dealer with 17 or more on two cards draws no more.
                if (opponentsScore >= 17)
                {
                    opstands = true;
                }
                // Dealer 21 against a player 21 changes no cash here, and CheckForWinner then
                // reaches its equal-score branch; against any other player total the bet is lost
                // at once.
                if (opponentsScore == 21)
                {
                    if (myScore == 21)
                    {
                        win.Text = "Tie";
                        firsttap = true;
                    }
                    else
                    {
                        opwon = true;
                        printFailure();

                    }
                }
            }
            hisPoints.Text = opponentsScore.ToString();

            CheckForWinner();

        }

        /// <summary>
        /// Hides stand and compares totals only when no earlier step settled the round: a higher
        /// total wins even money, equal totals are a push that shows the bet buttons again, and a
        /// lower one loses the bet.
        /// </summary>
        private void CheckForWinner()
        {
            StandBTN.Visibility = System.Windows.Visibility.Collapsed;
            if (!hebusted && !opwon && !blackjack && !ibusted)
            {
                if (myScore > opponentsScore)
                {
                    printwin();
                    firsttap = true;
                }
                else if (myScore == opponentsScore)
                {
                    win.Text = "IT's a Tie";
                    firsttap = true;
                    EnableButns();
                }
                else
                {
                    printFailure();
                }
            }

            summarizecash();
        }

        private void summarizecash()
        {
            money.Text = cash.ToString();
        }
        /// <summary>
        /// Raises the bet in steps of 5 up to 100; at 100 it only shows a message.
        /// </summary>
        private void DealBTN_Click(object sender, RoutedEventArgs e)
        {
            if (currentbet < 100)
            {
                currentbet += 5;
                bet.Text = currentbet.ToString();
            }
            else
            {
                win.Text = "Max bet is 100";
            }
        }

        /// <summary>
        /// Sets the bet back to the minimum of 5.
        /// </summary>
        private void ClearBTN_Click(object sender, RoutedEventArgs e)
        {
            currentbet = 5;
            bet.Text = "5";
        }

        /// <summary>
        /// Opens the store review page through the phone's MarketplaceReviewTask.
        /// </summary>
        private void rate_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
            marketplaceReviewTask.Show();
        }

        /// <summary>
        /// Doubles the stake (5 becomes 10) and hides the button; the next hit then stands on its
        /// own. The doubled bet carries into later rounds until the 100 clamp or ClearBTN changes
        /// it.
        /// </summary>
        private void dbl_Click(object sender, RoutedEventArgs e)
        {
            currentbet *= 2;
            bet.Text = currentbet.ToString();
            dbl.Visibility = System.Windows.Visibility.Collapsed;
            dblpressed = true;
        }

 
    }
}
