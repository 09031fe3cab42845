// Stand-in for the game server's account store: an account's VIP level, as the main reply carries
// it (none until set; the shop's real-money purchases are what raise it).
public partial class ServerAccount
{
    public int VipLevel;
}
