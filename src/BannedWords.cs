/*
 * Supplies word lists for name filtering, default names and kill verbs. LoadWords fills four
 * static arrays, and each public helper calls it first, so no separate setup call is needed.
 * checkSwearing swaps an empty name for a random NewNames entry. It then replaces any name
 * containing a banned substring with a random NiceNames entry. GetKillWord returns a random verb
 * from butcherWords.
 */
using UnityEngine;

public class BannedWords: MonoBehaviour
{
    /// <summary>
    /// Lowercase substrings matched anywhere inside the lowered name, so an entry also matches
    /// longer, harmless words that contain it.
    /// </summary>
    public static string[] BannedList;
    /// <summary>
    /// Replacement names returned for a name that hits BannedList; an entry listed twice, like
    /// Buttercup, is twice as likely to be drawn.
    /// </summary>
    public static string[] NiceNames;
    /// <summary>
    /// Default names for an empty input. A name drawn here still goes through the banned check, so
    /// one containing a banned substring would be replaced by a NiceNames entry.
    /// </summary>
    public static string[] NewNames;
    /// <summary>
    /// Verbs for GetKillWord; "massacred" appears twice, so it is drawn twice as often as any other
    /// entry.
    /// </summary>
    public static string[] butcherWords;

    /// <summary>
    /// Builds new arrays on every call and replaces the old ones, so any change made to the arrays
    /// elsewhere lasts only until the next call.
    /// </summary>
    public static void LoadWords()
    {
        BannedList = new string[]{
            "cock",
            "fuck",
            "twat",
            "dick",
            "shit",
            "arse",
            "fag",
            "cunt",
            "prat",
            "prick",
            "nigger",
            "nigga",
            "bastard",
            "pussy",
            "penis",
            "vagina",
            "piss",
            "slut",
            "slag",
            "lesbian",
            "dyke",
            "dike",
            "gay",
            "homo",
            "slant",
            "whore",
            "anus",
            "bitch",
            "tits",
            "bollocks",
            "chink",
            "dildo",
            "retard",
            "bellend",
            "jizz",
            "kunt",
            "lesbo",
            "minge",
            "negro",
            "paki",
            "queef",
            "queer",
            "smeg",
            "testicle",
            "wank",
            "8=",
            "b=",
            "crap",
            "sex",
            "shag",
            "schlong",
            "nonce",
            "paedo",
            "saville",
            "p3nis",
            "ponce",
            "spunk",
            "anal",
            "fanny",
            "s3x",
            "willy",
            ".co",
            "d1ck",
            "semen",
            "secks"
        };
        NiceNames = new string[] {
        "RainbowPrincess",
        "Pixie Dust",
        "Buttercup",
        "Tulip",
        "Sparkle Sparkle",
        "Fairy Princess",
        "Potty Mouth",
        "Unicorn",
        "It's So Fluffy!",
        "OMG, Shoes!", 
        "Tinkle Fairy",
        "Bluebell",
        "Daisy",
        "I <3 FOG",
        "Rose Petal",
        "Alreet Pet",
        "Candyfloss",
        "Pumpkin",
        "Cupcake",
        "Sunshine",
        "I'm so Lovely",
        "Cuddles",
        "Sweary Mary",
        "Peaches",
        "Sweetie",
        "Baby Boo",
        "Cookie Monster",
        "Cutesy Pie",
        "Princess",
        "Clueless",
        "Spanners!",
        "Bubbles",
        "Little Miss Sparkles", 
        "Sugarplum",
        "Boo-boo", 
        "Buttercup",
        "Cananova",
        "Champ",
        "Dumpling",
        "Peanut Butter", 
        "Schnookums", 
        "Stinker",
        "Tarzan",
        "Tiger",
        "Munchkin",
        "Minion",
        "Bambi",
        "Cookie"
        };

        NewNames = new string[]
        {
         "Big Daddy",
         "Philip Pirrip",
         "Miss Havisham",
         "Bruce Campbell",
         "Allan Quatermain",
         "Richard Sharp",
         "Bulldog",
         "John Steed",
         "John Rebus",
         "Alice",
         "Elizabeth Bennett",
         "Max Rockatansky",
         "Furiosa",
         "Toast",
         "Bullet Farmer",
         "People Eater",
         "Jim Goose",
         "Johnny Boy",
         "Nurse",
         "James T Kirk",
         "Domino Derval",
         "Emilio Largo",
         "Fiona Volpe",
         "Honey Ryder",
         " Quarrel",
         "John McClane",
         "Snake Pliskin",
         "Jack Harkness",
         "Dominic Toretto",
         "Ethan Hunt",
         "Jason Bourne",
         "Frank Martin",
         "Ellen Ripley",
         "Bryan Mills",
         "Jessica Drew",
         "Natalia Romanova",
         "Selena Kyle",
         "Barney Ross",
         "Jake Malloy",
         "John Sparten",
         "Gabe Walker",
         "Joe Viterbo",
         "Victor Fries",
         "Jack Slater",
         "Jimmy Tudeski",
         "Harry Stamper",
         "Korben Dallas",
         "Jensen Ames",
         "Chev Chelios",
         "Handsome Rob",
         "Deepthroat",
         "Jericho Butler",
         "William Guile",
         "Luc Deveraux",
         "Frank Dux",
         "Ivan Kraschinsky",
         "Wally West",
         "Barry Allen",
         "Tim Drake",
         "Matt Murdock",
         "Foggy Nelson",
         "Wilson Fisk",
         "Nile Adams",
         "Petit Pois",
         "Doshin",
         "Alexia Ashford",
         "Claire Redfield",
         "Bonnie Tyler",
         "Little Bigfoot",
         "Garcon",
         "Papillon",
         "Killer Comrade",
         "Felix Felides",
         "Horace Doris",
         "Jimmy Belushi",
         "Hey Arnold",
         "Norbert Beaver",
         "Truckee",
         "PBJ",
         "Banana Split",
         "Blinky Bill",
         "Billy Bob",
         "Jimbob",
         "Yojimbo",
         "Rupert Ripple",
         "Leon Kennedy",
         "Kris Breadfield",
         "Dante",
         "Vienetta",
         "Action Flan",
         "Carlos Blanka",
         "Ken Masters",
         "Chuckles"
        };

        butcherWords = new string[] {
            "anihilated",
            "butchered",
            "exterminated", 
            "murdered",
            "slayed",
            "massacred",
            "assassinated",
            "erased", 
            "neutralized",
            "wiped out", 
            "executed",
            "obliterated",
            "massacred", 
            "dispatched of", 
            "snuffed out", 
            "eradicated",
            "wasted",
            "terminated"
        };
    }

    public static string GetKillWord()
    {
        LoadWords();
        // The int overload of Random.Range excludes the upper bound, so the index always falls
        // between 0 and Length-1.
        return butcherWords[Random.Range(0, butcherWords.Length)];
    }

    public static string GetName()
    {
        LoadWords();
        // Same exclusive upper bound as GetKillWord, so every one of the names can be picked.
        return NewNames[Random.Range(0, NewNames.Length)];
    }

    public static string checkSwearing(string name)
    {
        // Only the exact empty string is replaced. Whitespace-only names pass through, and a null
        // name reaches ToLower below and throws.
        if (name == string.Empty)
        {
            name = GetName();
        }
        // This call makes sure BannedList is filled even when GetName was skipped.
        LoadWords();
        bool isSalty = false;
        for (int i = 0; i < BannedList.Length; i++)
        {
            // Only the name is lowered, because every list entry is already lowercase. For
            // example, "Parsec" lowers to "parsec", which contains "arse", so it gets replaced.
            if (name.ToLower().Contains(BannedList[i]))
            {
                isSalty = true;
            }

        }

        if (isSalty == true)
        {
            // The replacement is random, so the same offending name can map to a different nice
            // name on each call.
            return NiceNames[Random.Range(0, NiceNames.Length)];
        }
        else
        {
            // The result may be a generated NewNames entry when the input was empty.
            return name;
        }
    }

}
