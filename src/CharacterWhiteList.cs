using System.Collections.Generic;

// White Check
public static class CharacterWhiteList
{
    //White List : 중국아일 경우, 격자를 넘어서두 보이는 문자가 있음. 이를 체크하지 않기 위해서 화이트 체크 추가
    public static bool Contains(char ch) {
        // Accepts space through code 127.
        if ((ch >= ' ' && ch <= 127)) {
            return true;
        }
        // Arabic Unicode block, U+0600 to U+06FF.
        if ((ch >= 0x0600 && ch <= 0x06ff)) {
            return true;
        }
        return false;
    }
}
