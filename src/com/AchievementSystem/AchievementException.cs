/*
 * Two exception types that AchievementManager throws when a lookup by property id or achievement
 * id finds no match.
 */
using System;
using UnityEngine;

namespace com.AchievementSystem
{
    public class PropertyNotFoundException : Exception {

        public PropertyNotFoundException(string message) : base(message)
        {
        }
    }

    public class AchievementNotFoundException : Exception
    {
        public AchievementNotFoundException(string message) : base(message)
        {
        }
    }
}
