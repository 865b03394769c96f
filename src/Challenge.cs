/*
 * Holds the puzzle data. Each Challenge pairs an answer with a category label and an fx number,
 * plus an optional detailed string built by one of four chaining helpers. The whole set is written
 * out in the static array list, and lists wraps it as a jagged array, so KickToNextPuzzle can pick
 * a set by SaveData.mode and compare a level against its length. current is a shared static slot
 * for the challenge in play; nothing in this class assigns it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A plain class rather than a MonoBehaviour, so entries are built with new inside static
/// initializers and need no scene object.
/// </summary>
public class Challenge
{
    /// <summary>
    /// Static and never set by this class, so it stays null until other code assigns it.
    /// </summary>
    public static Challenge current;

    /// <summary>
    /// The text the player must produce; every detailed variant is built from this value.
    /// </summary>
    public string answer;
    /// <summary>
    /// Grouping label paired with the answer; an empty string when the constructor is given none.
    /// </summary>
    public string category;
    /// <summary>
    /// Longer form of the answer, empty unless one of the helpers below has been called.
    /// </summary>
    public string detailed;
    /// <summary>
    /// Effect number for this challenge; the entries in list use single-digit values, the same
    /// range as the FX constants.
    /// </summary>
    public int fx;

    /// <summary>
    /// category and fx are optional, so an entry may give only its answer.
    /// </summary>
    public Challenge(string answer, string category = "", int fx = 0)
    {
        this.answer = answer;
        this.category = category;
        this.fx = fx;

        // Set to empty rather than left null, so detailed is never null after construction.
        detailed = string.Empty;
    }

    /// <summary>
    /// Each helper returns this for chaining but rebuilds detailed from answer alone, so calling
    /// two of them keeps only the last result instead of combining them.
    /// </summary>
    public Challenge AddFirstName(string first_name)
    {
        // A single space joins the parts: answer "Tower" with first name "Blue" gives "Blue
        // Tower".
        detailed = first_name + " " + answer;

        return this;
    }

    public Challenge AddCountry(string country)
    {
        // A comma and a space separate the parts: "Paris" with "France" gives "Paris, France".
        detailed = answer + ", " + country;

        return this;
    }

    public Challenge Prepend(string prefix)
    {
        // No separator is inserted, so the prefix must carry its own spacing, as in "The " with
        // "Lake" giving "The Lake".
        detailed = prefix + answer;

        return this;
    }

    public Challenge Append(string suffix)
    {
        // Mirrors Prepend but places the text after the answer, again with no separator added.
        detailed = answer + suffix;

        return this;
    }

    // Turns a value-pair to a Pair object
    static KeyValuePair<string, float> P(string key, float val) { return new KeyValuePair<string, float>(key, val); }

    /// <summary>
    /// The array's length sets how many levels the single mode has: once SaveData.current.level
    /// reaches it, KickToNextPuzzle sends the player to the offer wall. Answers here include
    /// apostrophes, ampersands, asterisks, periods and escaped quotes, so answer text is not
    /// limited to letters and spaces.
    /// </summary>
    public static Challenge[] list = new Challenge[]
    {
        new Challenge("Google", "Online", 0),
        new Challenge("Walmart", "Retail", 5),
        new Challenge("McDonald's", "Restaurant", 9),
        new Challenge("Pringles", "Food", 4),
        new Challenge("Microsoft", "Computer", 8),

        new Challenge("Coca-Cola", "Beverages", 7),
        new Challenge("Nike", "Fashion", 3),
        new Challenge("Intel", "Computer", 1),
        new Challenge("ADT", "Service", 2),
        new Challenge("Wendy's", "Restaurant", 6),

        new Challenge("Six Flags", "Attraction", 4),
        new Challenge("Target", "Retail", 7),
        new Challenge("Facebook", "Online", 5),
        new Challenge("Virgin", "Conglomerate", 1),
        new Challenge("UPS", "Service", 8),

        new Challenge("Playboy", "Entertainment", 3),
        new Challenge("Ford Mustang", "Auto", 9),
        new Challenge("Taco Bell", "Restaurant", 0),
        new Challenge("Shell", "Oil", 6),
        new Challenge("American Eagle", "Fashion", 2),

        new Challenge("Chase", "Finance", 0),
        new Challenge("Sprint", "Telephone", 4),
        new Challenge("Lay's", "Food", 6),
        new Challenge("Hyundai", "Auto", 4),
        new Challenge("Nascar", "Sports", 3),

        new Challenge("Converse", "Fashion", 9),
        new Challenge("Vlasic", "Food", 2),
        new Challenge("Dairy Queen", "Restaurant", 3),
        new Challenge("Apple", "Computer", 5),
        new Challenge("AT&T", "Telephone", 3),

        new Challenge("Old Spice", "Toiletries", 8),
        new Challenge("MGM", "Entertainment", 3),
        new Challenge("Little Caesars", "Restaurant", 6),
        new Challenge("Twitter", "Online", 3),
        new Challenge("Pizza Hut", "Restaurant", 0),

        new Challenge("Mercedes-Benz", "Auto", 3),
        new Challenge("Time", "Entertainment", 0),
        new Challenge("Monster Energy", "Beverages", 3),
        new Challenge("A&W", "Restaurant", 0),
        new Challenge("The Home Depot", "Retail", 5),

        new Challenge("FedEx", "Service", 1),
        new Challenge("Denny's", "Restaurant", 4),
        new Challenge("French's", "Food", 9),
        new Challenge("Yahoo!", "Online", 2),
        new Challenge("Pepsi", "Beverages", 0),

        new Challenge("Febreze", "Household", 5),
        new Challenge("Caterpillar", "Industrial", 7),
        new Challenge("Honda", "Auto", 9),
        new Challenge("Heineken", "Beverages", 0),
        new Challenge("Red Lobster", "Restaurant", 6),

        new Challenge("Klondike", "Food", 4),
        new Challenge("Staples", "Retail", 5),
        new Challenge("General Mills", "Food", 3),
        new Challenge("T-Mobile", "Telephone", 7),
        new Challenge("Mattel", "Toys", 6),


        new Challenge("Disney World", "Attraction", 9),
        new Challenge("Audi", "Auto", 0),
        new Challenge("Hooters", "Restaurant", 2),
        new Challenge("Penguin Group", "Entertainment", 6),
        new Challenge("Gerber", "Food", 3),

        new Challenge("Bacardi", "Beverages", 4),
        new Challenge("Foot Locker", "Retail", 1),
        new Challenge("IBM", "Computer", 4),
        new Challenge("Kool-Aid", "Food", 9),
        new Challenge("Cisco", "Computer", 7),

        new Challenge("Rolex", "Fashion", 9),
        new Challenge("Goodyear", "Auto", 4),
        new Challenge("Aquafina", "Beverages", 0),
        new Challenge("Kmart", "Retail", 1),
        new Challenge("Random House", "Entertainment", 2),

        new Challenge("WWF", "Nonprofit", 3),
        new Challenge("Macy's", "Retail", 6),
        new Challenge("Mr. Clean", "Household", 9),
        new Challenge("Wikipedia", "Online", 4),
        new Challenge("Bridgestone", "Auto", 7),

        new Challenge("Dolby Digital", "Entertainment", 7),
        new Challenge("Rockstar", "Beverages", 2),
        new Challenge("Bissell", "Appliances", 1),
        new Challenge("Barbie", "Toys", 7),
        new Challenge("Android", "Computer", 5),

        new Challenge("AC*DC", "Entertainment", 9),
        new Challenge("Coors Light", "Beverages", 1),
        new Challenge("Atari", "Games", 6),
        new Challenge("Iams", "Packaged Goods", 7),
        new Challenge("Dunkin' Donuts", "Restaurant", 1),

        new Challenge("Cadillac", "Auto", 8),
        new Challenge("Miracle Whip", "Food", 8),
        new Challenge("Sea World", "Attraction", 5),
        new Challenge("RE*MAX", "Service", 6),
        new Challenge("TriStar", "Entertainment", 5),

        new Challenge("NFL", "Sports", 6),
        new Challenge("Mountain Dew", "Beverages", 8),
        new Challenge("HSBC", "Finance", 5),
        new Challenge("Aflac", "Insurance", 7),
        new Challenge("Lululemon", "Fashion", 6),

        new Challenge("Kit Kat", "Food", 1),
        new Challenge("Slush Puppie", "Beverages", 4),
        new Challenge("Baskin-Robbins", "Restaurant", 1),
        new Challenge("Colgate", "Toiletries", 8),
        new Challenge("Bluetooth", "Computer", 1),

        new Challenge("Quiznos", "Restaurant", 0),
        new Challenge("Toyota", "Auto", 2),
        new Challenge("Xbox", "Games", 3),
        new Challenge("State Farm", "Insurance", 0),
        new Challenge("Panda Express", "Restaurant", 9),

        new Challenge("Hilton", "Hotel", 1),
        new Challenge("NBC", "Entertainment", 6),
        new Challenge("Quaker Oats", "Food", 9),
        new Challenge("MTV", "Entertainment", 8),
        new Challenge("Oscar Mayer", "Food", 6),

        new Challenge("Coppertone", "Packaged Goods", 5),
        new Challenge("Visa", "Finance", 7),
        new Challenge("Columbia", "Entertainment", 2),
        new Challenge("Gatorade", "Beverages", 0),
        new Challenge("PBS", "Entertainment", 2),

        new Challenge("Hallmark", "Retail", 0),
        new Challenge("Lincoln", "Auto", 8),
        new Challenge("WWE", "Sports", 2),
        new Challenge("MSN", "Online", 0),
        new Challenge("Starbucks", "Beverages", 4),

        new Challenge("MLB", "Sports", 9),
        new Challenge("BIC", "Packaged Goods", 3),
        new Challenge("Dell", "Computer", 6),
        new Challenge("BMW", "Auto", 4),
        new Challenge("Burger King", "Restaurant", 8),

        new Challenge("Campbell's", "Food", 0),
        new Challenge("Amazon.com", "Online", 8),
        new Challenge("Betty Crocker", "Household", 5),
        new Challenge("Best Buy", "Retail", 6),
        new Challenge("Ebay", "Online", 0),

        new Challenge("Ram", "Auto", 2),
        new Challenge("Kleenex", "Toiletries", 1),
        new Challenge("Doritos", "Food", 0),
        new Challenge("Gap", "Retail", 5),
        new Challenge("Kiss", "Entertainment", 3),

        new Challenge("Volkswagen", "Auto", 5),
        new Challenge("La-Z-Boy", "Comfort", 2),
        new Challenge("Fisher-Price", "Toys", 3),
        new Challenge("Powerade", "Beverages", 0),
        new Challenge("Tivo", "Entertainment", 2),

        new Challenge("Johnnie Walker", "Beverages", 6),
        new Challenge("Pepperidge Farm", "Food", 2),
        new Challenge("Michelin", "Auto", 9),
        new Challenge("Chanel", "Fashion", 0),
        new Challenge("Dreamworks", "Entertainment", 4),

        new Challenge("Olympic Games", "Sports", 0),
        new Challenge("Nintendo 64", "Games", 1),
        new Challenge("Paramount", "Entertainment", 0),
        new Challenge("Toys \"R\" Us", "Retail", 3),
        new Challenge("Arby's", "Restaurant", 2),

        new Challenge("Gucci", "Fashion", 5),
        new Challenge("Adobe", "Computer", 7),
        new Challenge("Barq's", "Beverages", 4),
        new Challenge("Pampers", "Packaged Goods", 2),
        new Challenge("Jagermeister", "Beverages", 5),

        new Challenge("PGA Tour", "Sports", 9),
        new Challenge("Tostitos", "Food", 4),
        new Challenge("Chevrolet", "Auto", 2),
        new Challenge("MetLife", "Insurance", 5),
        new Challenge("History", "Entertainment", 9),

        new Challenge("New Line Cinema", "Entertainment", 2),
        new Challenge("Titleist", "Sports", 0),
        new Challenge("United Way", "Nonprofit", 3),
        new Challenge("Domino's", "Restaurant", 4),
        new Challenge("BlackBerry", "Computer", 5),

        new Challenge("Arm & Hammer", "Household", 3),
        new Challenge("KFC", "Restaurant", 4),
        new Challenge("Marvel", "Entertainment", 6),
        new Challenge("Mitsubishi", "Auto", 3),
        new Challenge("Applebee's", "Restaurant", 7),

        new Challenge("Firefox", "Computer", 4),
        new Challenge("YMCA", "Nonprofit", 1),
        new Challenge("Puma", "Fashion", 4),
        new Challenge("Chili's", "Restaurant", 9),
        new Challenge("Skype", "Computer", 3),

        new Challenge("Ferrari", "Auto", 2),
        new Challenge("Toblerone", "Food", 5),
        new Challenge("Miramax", "Entertainment", 9),
        new Challenge("Guiness", "Beverages", 4),
        new Challenge("Verizon", "Telephone", 2),

        new Challenge("Cartoon Network", "Entertainment", 7),
        new Challenge("Planters", "Food", 8),
        new Challenge("Electronic Arts", "Games", 0),
        new Challenge("Captain Morgan", "Beverages", 4),
        new Challenge("Kawasaki", "Auto", 5),

        new Challenge("Adidas", "Fashion", 7),
        new Challenge("Dasani", "Beverages", 1),
        new Challenge("PetSmart", "Retail", 2),
        new Challenge("U.S. Army", "Government", 3),
        new Challenge("Dove", "Toiletries", 9),
        
        new Challenge("BP", "Oil", 8),
        new Challenge("Youtube", "Online", 2),
        new Challenge("Black & Decker", "Packaged Goods", 0),
        new Challenge("Firestone", "Auto", 5),
        new Challenge("LinkedIn", "Online", 2),

        new Challenge("NASA", "Government", 9),
        new Challenge("NHL", "Sports", 1),
        new Challenge("Touchstone", "Entertainment", 5),
        new Challenge("Milton Bradley", "Toys", 8),
        new Challenge("Tempur-pedic", "Comfort", 3),

        new Challenge("Budweiser", "Beverages", 5),
        new Challenge("Allstate", "Insurance", 4),
        new Challenge("Green Giant", "Food", 9),
        new Challenge("MasterCard", "Finance", 2),
        new Challenge("Chiquita", "Food", 3),

        new Challenge("Zynga", "Games", 2),
        new Challenge("Fruit of the Loom", "Fashion", 4),
    };

    /// <summary>
    /// Static initializers run in declaration order, so this must stay below list; placed above it,
    /// its only element would be null. SaveData.mode indexes this array, and with one element only
    /// mode 0 is in range.
    /// </summary>
    public static Challenge[][] lists = new Challenge[][]
    {
        list,
    };
}
