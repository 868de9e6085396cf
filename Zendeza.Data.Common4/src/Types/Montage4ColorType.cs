using Zendeza.Infrastructure.EegCommon;

namespace Zendeza.Data.Common4.Types
{
    public enum Montage4ColorType : byte
    {
        WHITE = 0,      // 0xFFFFFFFF
        GRAY2,          // 0xFFE0E0E0
        GRAY3,          // 0xFFC0C0C0
        GRAY4,          // 0xFF808080
        GRAY5,          // 0xFF404040
        BLACK,          // 0xFF000000
        RED1,           // 0xFFFFC0C0
        RED2,           // 0xFFFF8080
        RED3,           // 0xFFFF0000
        RED4,           // 0xFFC00000
        RED5,           // 0xFF800000
        RED6,           // 0xFF400000
        ORANGE1,        // 0xFFFFE0C0
        ORANGE2,        // 0xFFFFC080
        ORANGE3,        // 0xFFFF8000
        ORANGE4,        // 0xFFC04000
        ORANGE5,        // 0xFF804000
        ORANGE6,        // 0xFF804040
        YELLOW1,        // 0xFFFFFFC0
        YELLOW2,        // 0xFFFFFF80
        YELLOW3,        // 0xFFFFFF00
        YELLOW4,        // 0xFFC0C000
        YELLOW5,        // 0xFF808000
        YELLOW6,        // 0xFF404000
        GREEN1,         // 0xFFC0FFC0
        GREEN2,         // 0xFF80FF80
        GREEN3,         // 0xFF00FF00
        GREEN4,         // 0xFF00C000
        GREEN5,         // 0xFF008000
        GREEN6,         // 0xFF004000
        CYAN1,          // 0xFFC0FFFF
        CYAN2,          // 0xFF80FFFF
        CYAN3,          // 0xFF00FFFF
        CYAN4,          // 0xFF00C0C0
        CYAN5,          // 0xFF008080
        CYAN6,          // 0xFF004040
        BLUE1,          // 0xFFC0C0FF
        BLUE2,          // 0xFF8080FF
        BLUE3,          // 0xFF0000FF
        BLUE4,          // 0xFF0000C0
        BLUE5,          // 0xFF000080
        BLUE6,          // 0xFF000040
        MAGENTA1,       // 0xFFFFC0FF
        MAGENTA2,       // 0xFFFF80FF
        MAGENTA3,       // 0xFFFF00FF
        MAGENTA4,       // 0xFFC000C0
        MAGENTA5,       // 0xFF800080
        MAGENTA6,       // 0xFF400040

        // colours of the type 3 palette (TypeConverter3)
        Blue, Spring, Klein, Periwinkle, DarkGreen, Ligh, Ivy, Red,
        Espresso, Khaki, Rosewood, Lilac, Brown, YellowGreen, Jade, Black,
        Unknown
    };
}
