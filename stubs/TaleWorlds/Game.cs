// A plain stand-in for the game, not the game: the members that the module calls, and a Main that plays its part.
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace TaleWorlds.Library
{
    public struct Color
    {
        public uint Value;
        public static Color FromUint(uint value) => new Color { Value = value };
    }
}

namespace TaleWorlds.Core
{
    public class InformationMessage
    {
        public string Information;
        public InformationMessage(string information) { Information = information; }
        /// <summary>
        /// The colour is dropped in this stub, whereas the game's message keeps it to tint the
        /// text.
        /// </summary>
        public InformationMessage(string information, Library.Color color) : this(information) { }
    }

    public static class InformationManager
    {
        /// <summary>
        /// Writes to the console, which the tests capture, instead of the game's on-screen message
        /// log.
        /// </summary>
        public static void DisplayMessage(InformationMessage message) => Console.WriteLine(message.Information);
    }
}

namespace TaleWorlds.Engine
{
    public class GameEntity { }
}

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnBeforeInitialModuleScreenSetAsRoot() { }
    }

    public class Agent
    {
        public float Health, HealthLimit;
        public bool IsHero, IsMount;
        public int Side;
        public bool IsEnemyOf(Agent other) => Side != other.Side;
    }

    public class Blow
    {
        public int InflictedDamage;
        public int SelfInflictedDamage = -1; // negative: none
    }

    public struct AttackCollisionData
    {
        public bool AttackBlockedWithShield;
    }

    public class Mission
    {
        public void RegisterBlow(Agent attacker, Agent victim, Engine.GameEntity realHitEntity, Blow b, ref AttackCollisionData collisionData)
        {
            if (!collisionData.AttackBlockedWithShield)
                victim.Health -= b.InflictedDamage;
        }

        // Starts the module in folder args[0]; each input line is a hero's blow on an enemy.
        static void Main(string[] args)
        {
            var xml = new XmlDocument();
            xml.Load(Path.Combine(args[0], "SubModule.xml"));
            string Value(string name) => xml.SelectSingleNode("//SubModule/" + name + "/@value").Value;
            var module = Assembly.LoadFrom(Path.Combine(args[0], "bin", "Win64_Shipping_Client", Value("DLLName")));
            ((MBSubModuleBase)module.CreateInstance(Value("SubModuleClassType"))).OnBeforeInitialModuleScreenSetAsRoot();
            for (string line; (line = Console.ReadLine()) != null;)
            {
                var n = Array.ConvertAll(line.Split(' '), float.Parse);
                var attacker = new Agent { Health = n[0], HealthLimit = n[1], IsHero = true };
                var victim = new Agent { Health = n[2], Side = 1 };
                var collisionData = new AttackCollisionData();
                new Mission().RegisterBlow(attacker, victim, null, new Blow { InflictedDamage = (int)n[3] }, ref collisionData);
                Console.WriteLine(attacker.Health + " " + victim.Health);
            }
        }
    }
}
