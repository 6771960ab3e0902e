/*
 * One Phone plays 3000 rounds in the static initializer, which runs once for the class. For each
 * round it records the cards, read back from the image URIs, along with the bet, the cash and the
 * outcome. The tests then work out the points, the dealer's draws and the settlement from those
 * cards alone and compare them with what the page shows. On every fourth round the player doubles
 * if the round is still in play. Otherwise the player draws below 17, up to six cards, and then
 * stands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PhoneHost;
using Xunit;

namespace BlackJackMe.Tests
{
    /// <summary>
    /// Plays many rounds with taps and checks each against the cards that the slots show.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Hidden is true when the dealer's second slot still shows the back image. Each Points
        /// entry pairs the computed points with the shown points after one draw.
        /// </summary>
        record Round(List<int> Mine, List<int> Dealer, bool Hidden, bool Doubled, int Bet, int CashBefore, int Cash,
            string Outcome, List<(string Counted, string Shown)> Points);

        // Dealers with six cards are left out: a seventh card would take the first slot.
        static readonly List<Round> rounds = Play(3000).Where(round => round.Dealer.Count < 6).ToList();

        // Card numbers: 1-4 aces, 5-20 tens, 21-24 nines ... 49-52 twos.
        static int Hard(IEnumerable<int> cards) => cards.Sum(c => c <= 4 ? 1 : c <= 20 ? 10 : 9 - (c - 21) / 4);

        /// <summary>
        /// One ace counts as 11 when that keeps the hand at 21 or less. Example: cards 1 and 33
        /// give hard 1+6=7, so the total is 17.
        /// </summary>
        static int Total(IEnumerable<int> cards) => cards.Any(c => c <= 4) && Hard(cards) <= 11 ? Hard(cards) + 10 : Hard(cards);

        /// <summary>
        /// A soft hand shows both totals, for example "17(7)".
        /// </summary>
        static string Points(List<int> cards) => Total(cards) > Hard(cards) ? $"{Total(cards)}({Hard(cards)})" : $"{Total(cards)}";

        static IEnumerable<Round> Play(int count)
        {
            var phone = new Phone();
            phone.Start();
            string Text(string name) => phone.Find<TextBlock>(name).Text;
            bool Shown(string name) => phone.Visible().Contains(phone.Find<UIElement>(name));
            // Slots holds the six image URIs of a row, with null for an empty slot.
            List<string> Slots(string row) => Enumerable.Range(1, 6).Select(i => phone.Find<Image>(row + i).Source?.UriSource.ToString()).ToList();
            // Only "Cards/" URIs count, so the back image is skipped, and the range cuts off the
            // prefix and the last four characters to leave the card number.
            List<int> Cards(string row) => Slots(row).Where(uri => uri != null && uri.StartsWith("Cards/")).Select(uri => int.Parse(uri[6..^4])).ToList();
            for (int i = 0; i < count; i++)
            {
                int cash = int.Parse(Text("money"));
                var points = new List<(string, string)>();
                // The first Draw of a round deals; each later one takes a card.
                void Draw()
                {
                    phone.Tap("Deck");
                    points.Add((Points(Cards("myDeck")), Text("myPoints")));
                }
                Draw();
                // The short-circuit taps dbl only while the round is still in play, and Tap
                // returns false when dbl is hidden.
                bool doubled = i % 4 == 0 && Shown("StandBTN") && phone.Tap("dbl");
                if (doubled)
                    Draw();
                while (!doubled && Shown("StandBTN") && Total(Cards("myDeck")) < 17 && Cards("myDeck").Count < 6)
                    Draw();
                // StandBTN is gone once the player busts or doubles, because the round has already
                // settled.
                if (Shown("StandBTN"))
                    phone.Tap("StandBTN");
                yield return new Round(Cards("myDeck"), Cards("opDeck"), Slots("opDeck")[1].EndsWith("back.png"), doubled,
                    int.Parse(Text("bet")), cash, int.Parse(Text("money")), Text("win"), points);
            }
        }

        [Fact]
        public void PointsCountEachAceAsTheHandAllows()
        {
            Assert.All(rounds.SelectMany(round => round.Points), points => Assert.Equal(points.Counted, points.Shown));
        }

        [Fact]
        public void DealerDrawsTo17AndStandsThere()
        {
            Assert.All(rounds.Where(round => !round.Hidden), round =>
            {
                // Taken together with the next check, this means the last card lifted the dealer
                // from under 17 to 17 or more.
                Assert.True(Total(round.Dealer) >= 17, "dealer stood on " + string.Join(",", round.Dealer));
                Assert.True(Total(round.Dealer.SkipLast(1)) < 17, "dealer drew past 17: " + string.Join(",", round.Dealer));
            });
        }

        [Fact]
        public void RoundsSettleByTheTotals()
        {
            // At least one doubled hand must have busted, so the double path is really tested.
            Assert.Contains(rounds, round => round.Doubled && Hard(round.Mine) > 21);
            Assert.All(rounds, round =>
            {
                int mine = Total(round.Mine), dealer = Total(round.Dealer);
                bool blackjack = round.Mine.Count == 2 && mine == 21;
                // A natural pays the bet plus half, using Math.Round's default round-half-to-even.
                // Bet 5 gives 5+2=7, and bet 15 gives 15+8=23. A player bust loses before the
                // dealer's total is looked at.
                int change = blackjack ? round.Bet + (int)Math.Round(round.Bet / 2.0)
                    : mine > 21 || dealer <= 21 && dealer > mine ? -round.Bet
                    : dealer > 21 || mine > dealer ? round.Bet : 0;
                string outcome = blackjack ? "BLACKJACK!" : change > 0 ? "YOU WIN!" : change < 0 ? "You LOSE!" : "IT's a Tie";
                // When cash would drop below zero, the outcome text changes and the expected cash
                // becomes 500.
                if (round.CashBefore + change < 0)
                    (outcome, change) = ("U failed so hard", 500 - round.CashBefore);
                Assert.StartsWith(outcome, round.Outcome);
                Assert.Equal(round.CashBefore + change, round.Cash);
                // The dealer's card stays face down exactly when the player busted or had a
                // natural.
                Assert.Equal(mine > 21 || blackjack, round.Hidden);
                // A double takes exactly one card beyond the two dealt.
                if (round.Doubled)
                    Assert.Equal(3, round.Mine.Count);
            });
        }
    }
}
