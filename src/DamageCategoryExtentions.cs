/*
 * Maps a DamageCategory to hit-feedback numbers: freeze frames, screen shake, stun frames,
 * knockback, damage and sound pitch. Each method tests light, then medium, and gives its last
 * value to any other category.
 */
using UnityEngine;

public static class DamageCategoryExtentions
{
   public static int FreezeFrames(this DamageCategory dc){
       if(dc == DamageCategory.light){
           return 5;
       }
        if(dc == DamageCategory.medium){
            return 7;
        }
        return 9;
   }

   public static float ScreenShake(this DamageCategory dc){
       if(dc == DamageCategory.light)
        return .21f;
       if(dc == DamageCategory.medium){
           return .3f;
       }
       return .45f;

   }

   public static int StunFrames(this DamageCategory dc){
       if(dc == DamageCategory.light){
           return 10;
       }
        if(dc == DamageCategory.medium){
            return 20;
        }
        return 30;
   }

   public static int KBForce (this DamageCategory dc){
       if(dc == DamageCategory.light){
           return 1;
       }
        if(dc == DamageCategory.medium){
            return 2;
        }
        return 3;
   }

   /// <summary>
   /// Light casts power to int before multiplying, so 2.7 gives 2; the other branches multiply
   /// first, so 2.7 gives 5 for medium and 8 otherwise.
   /// </summary>
   public static int Damage(this DamageCategory dc, float power){
       if(dc == DamageCategory.light){
           return (int) power * 1;
       }
        if(dc == DamageCategory.medium){
            return (int) (power * 2);
        }
        return (int) (power * 3);
   }

   /// <summary>
   /// Each step down multiplies pitch by 0.875, and 0.875 squared is 0.765625.
   /// </summary>
   public static float Pitch(this DamageCategory dc){
       if(dc == DamageCategory.light){
            return 1;
       }
       if(dc == DamageCategory.medium){
           return .875f;
       }
       return .765625f;

   }
}
