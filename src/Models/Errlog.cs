namespace FirstNetSIService3.Models
{
    public class Errlog
    {
    }
}
