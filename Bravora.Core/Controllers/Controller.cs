/*
 * Base for controllers. MedicalSystem sets System whenever its container creates one.
 */
using Akka.Actor;

namespace Bravora.Core.Controllers
{
    public class Controller
    {
        internal ActorSystem System { get; set; }
    }
}
