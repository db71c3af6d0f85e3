/*
 * A message holding only the PlayerDto fields, with no data of its own.
 */
using com.zalrotor.domain.domain.remoting;


namespace com.main.dto
{
    public class PlayerUnregister : PlayerDto
    {
        public PlayerUnregister() { }
    }
}
