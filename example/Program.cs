/*
 * Prints a setup's Volatile flag after each of three steps: Liquefy(), a change to the voltage of
 * its [Volatile] channel, then Liquefy() again. It then prints a measurement line inside an
 * Allocation whose two actions print when it is created and when it is disposed.
 */
using System;
using Agilent.B1500.ObjectModels;

namespace Example {
    class Channel : VolatileObject {
        public double Voltage {
            get { return voltage; }
            set { voltage = value; Volatilize(); }
        }

        #region Private
        double voltage;
        #endregion
    }

    class Setup : VolatileObject {
        [Volatile] public Channel Channel = new Channel();
    }

    static class Program {
        static void Main() {
            Setup setup = new Setup();
            setup.Liquefy();
            Console.WriteLine("before a change: Volatile = " + setup.Volatile);
            setup.Channel.Voltage = 1.5;
            Console.WriteLine("after a change: Volatile = " + setup.Volatile);
            setup.Liquefy();
            Console.WriteLine("after Liquefy(): Volatile = " + setup.Volatile);

            using(new Allocation(() => Console.WriteLine("allocated"), () => Console.WriteLine("disposed"))) {
                Console.WriteLine("measuring at " + setup.Channel.Voltage + " V");
            }
        }
    }
}
