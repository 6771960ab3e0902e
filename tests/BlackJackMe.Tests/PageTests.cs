/*
 * Each test gets a fresh Phone, because xUnit builds a new class instance per test, and starts it
 * on the main page. The test then taps elements by x:Name and reads the page back through small
 * readers: Text gives a TextBlock's text, Source gives an Image's card URI or null when the slot
 * is empty, and Shown tells whether an element is on screen. Deal opens a round that is still in
 * play, and AssertSettled checks the cash against the outcome text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using PhoneHost;
using Xunit;

// Application.Current and PhoneApplicationService.Current are shared, so the tests run one at a time.
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly)]

namespace BlackJackMe.Tests
{
    public class PageTests
    {
        readonly Phone phone = new Phone();

        public PageTests()
        {
            // Start creates the App, raises Launching and navigates to /MainPage.xaml, so every
            // test begins on an open table with no round in play.
            phone.Start();
        }

        string Text(string name) => phone.Find<TextBlock>(name).Text;

        string Source(string name) => phone.Find<Image>(name).Source?.UriSource.ToString();

        /// <summary>
        /// An element inside a collapsed parent is missing from Visible as well, so it counts as
        /// not shown.
        /// </summary>
        bool Shown(string name) => phone.Visible().Contains(phone.Find<UIElement>(name));

        // A natural settles the round on the deal, so deal again until a round goes on. Gives the cash.
        int Deal()
        {
            // The do-while taps Deck at least once, and taps again while the last deal was a
            // natural.
            do phone.Tap("Deck");
            while (Text("win") == "BLACKJACK!");
            // This is the cash once a round is in play, and AssertSettled measures the change from
            // it.
            return int.Parse(Text("money"));
        }

        void AssertSettled(int cash, int bet)
        {
            // The indexer throws KeyNotFoundException for any other text. Example: cash 500, bet 5
            // and "You LOSE!" expect "495".
            var change = new Dictionary<string, int> { ["YOU WIN!"] = bet, ["You LOSE!"] = -bet, ["IT's a Tie"] = 0 };
            Assert.Equal((cash + change[Text("win")]).ToString(), Text("money"));
            Assert.True(Shown("DealBTN"));
            Assert.False(Shown("StandBTN"));
        }

        [Fact]
        public void StartShowsTheTable()
        {
            Assert.Same(phone.App.RootFrame, Application.Current.RootVisual);
            Assert.Equal("5", Text("bet"));
            Assert.Equal("500", Text("money"));
            Assert.Equal("backones/back.png", Source("Deck"));
            Assert.Contains("Dealer must stand on 17", Text("Rules"));
        }

        [Fact]
        public void PlusFiveRaisesTheBetUpTo100()
        {
            // Before a deal, DealBTN raises the bet by five, from 5 to 10.
            phone.Tap("DealBTN");
            Assert.Equal("10", Text("bet"));
            // Another 19 raises would reach 105, so the bet has to stop at 100.
            for (int i = 0; i < 19; i++)
                phone.Tap("DealBTN");
            Assert.Equal("100", Text("bet"));
            Assert.Equal("Max bet is 100", Text("win"));
        }

        [Fact]
        public void ClearPutsTheBetBackTo5()
        {
            phone.Tap("DealBTN");
            phone.Tap("ClearBTN");
            Assert.Equal("5", Text("bet"));
        }

        [Fact]
        public void DeckDealsTheOpeningCards()
        {
            Deal();
            Assert.StartsWith("Cards/", Source("myDeck1"));
            Assert.StartsWith("Cards/", Source("myDeck2"));
            // Only two cards are dealt, so the third slot has no source.
            Assert.Null(Source("myDeck3"));
            Assert.StartsWith("Cards/", Source("opDeck1"));
            // The dealer's second card is dealt face down.
            Assert.EndsWith("backones/back.png", Source("opDeck2"));
            Assert.NotEqual("", Text("myPoints"));
            Assert.NotEqual("", Text("hisPoints"));
            Assert.True(Shown("StandBTN") && Shown("dbl"));
            Assert.False(Shown("DealBTN") || Shown("ClearBTN"));
        }

        [Fact]
        public void DeckDrawsACard()
        {
            Deal();
            phone.Tap("Deck");
            Assert.StartsWith("Cards/", Source("myDeck3"));
        }

        [Fact]
        public void StandSettlesTheRound()
        {
            int cash = Deal();
            phone.Tap("StandBTN");
            AssertSettled(cash, 5);
        }

        [Fact]
        public void DoubleDrawsOneCardAndSettles()
        {
            int cash = Deal();
            // Doubling doubles the bet, and a single Deck tap then draws the one allowed card and
            // settles the round.
            phone.Tap("dbl");
            Assert.Equal("10", Text("bet"));
            phone.Tap("Deck");
            Assert.StartsWith("Cards/", Source("myDeck3"));
            Assert.Null(Source("myDeck4"));
            AssertSettled(cash, 10);
        }

        [Fact]
        public void RateOpensTheReviewPage()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            // The console is redirected to capture the line that MarketplaceReviewTask.Show
            // writes, and the finally block restores it even if the tap throws.
            Console.SetOut(output);
            try
            {
                phone.Tap("rate");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.StartsWith("Review page opened for BlackJackMe", output.ToString());
        }
    }
}
