/*
 * Exposes one shared instance through ME; the private constructor blocks creating others.
 */
namespace com.zalrotor.domain.branch
{
    public class Branch
    {
        public static readonly Branch ME = new Branch();
        private Branch(){            
        }
        
        public void Activate() {
        }
    }
 }
