#pragma warning disable 1591

namespace midaLor.SocialMedia {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event SendAvatarInstagram_GCM_notificationCompletedEventHandler SendAvatarInstagram_GCM_notificationCompleted {
            // Subscribes a handler without a lock. The body reads the field, builds a combined
            // list and writes it back only if no other thread has changed the field in between,
            // looping until that write lands. Without the check, two threads adding at once could
            // each write their own result, and one subscription would vanish.
            add {
                // Delegates are immutable, so this local copy stays a fixed list even if another
                // thread replaces the field right after the read.
                SendAvatarInstagram_GCM_notificationCompletedEventHandler a = this.sendAvatarInstagram_GCM_notificationCompleted;
                SendAvatarInstagram_GCM_notificationCompletedEventHandler b;
                do {
                    // b is the list this pass expects the field to still hold. Each retry
                    // refreshes it from the value that the failed swap found.
                    b = a;
                    // Combine returns a new delegate with value's invocation list after b's. If b
                    // is null (no subscribers yet) it returns value itself. If value is null it
                    // returns b, so the swap rewrites the same reference and the field does not
                    // change.
                    SendAvatarInstagram_GCM_notificationCompletedEventHandler c = (SendAvatarInstagram_GCM_notificationCompletedEventHandler)System.Delegate.Combine(b, value);
                    // The swap stores c only if the field still references b, and it always
                    // returns the field's prior value. Example: this thread reads H1 and another
                    // thread installs H1+H2. This swap then fails and returns H1+H2, the loop sees
                    // a differ from b, and the retry installs H1+H2+value, keeping both.
                    a = System.Threading.Interlocked.CompareExchange(ref this.sendAvatarInstagram_GCM_notificationCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            // Unsubscribes with the same read, rebuild and compare-and-swap loop as add. A removal
            // racing with an add or another removal is retried on the newer list instead of
            // overwriting it.
            remove {
                SendAvatarInstagram_GCM_notificationCompletedEventHandler a = this.sendAvatarInstagram_GCM_notificationCompleted;
                SendAvatarInstagram_GCM_notificationCompletedEventHandler b;
                do {
                    b = a;
                    // Remove deletes the last occurrence of value's list from b. If value is null
                    // or absent, b comes back unchanged and the swap changes nothing. If value was
                    // the only handler, the result is null and the event has no subscribers.
                    SendAvatarInstagram_GCM_notificationCompletedEventHandler c = (SendAvatarInstagram_GCM_notificationCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.sendAvatarInstagram_GCM_notificationCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event ObtainInstagramUserMediaCommentsCompletedEventHandler ObtainInstagramUserMediaCommentsCompleted {
            add {
                ObtainInstagramUserMediaCommentsCompletedEventHandler a = this.obtainInstagramUserMediaCommentsCompleted;
                ObtainInstagramUserMediaCommentsCompletedEventHandler b;
                do {
                    b = a;
                    ObtainInstagramUserMediaCommentsCompletedEventHandler c = (ObtainInstagramUserMediaCommentsCompletedEventHandler)System.Delegate.Combine(b, value);
                    // The loop test casts both sides to object, so it checks reference identity.
                    // Delegate equality compares targets and methods, so an == test could treat a
                    // different list with equal contents as a match. The loop would then end even
                    // though this pass's swap did not happen.
                    a = System.Threading.Interlocked.CompareExchange(ref this.obtainInstagramUserMediaCommentsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            // A handler subscribed twice appears twice, and each removal takes out only the later
            // copy. Example: with h, g, h subscribed, removing h leaves h, g, so h still runs
            // once.
            remove {
                ObtainInstagramUserMediaCommentsCompletedEventHandler a = this.obtainInstagramUserMediaCommentsCompleted;
                ObtainInstagramUserMediaCommentsCompletedEventHandler b;
                do {
                    b = a;
                    ObtainInstagramUserMediaCommentsCompletedEventHandler c = (ObtainInstagramUserMediaCommentsCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.obtainInstagramUserMediaCommentsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event IsEmailExistCompletedEventHandler IsEmailExistCompleted {
            // With no contention the loop body runs once. A swap fails only because another
            // thread's write to this field succeeded, so some caller always makes progress, and
            // the retry rebuilds from that newer list.
            add {
                IsEmailExistCompletedEventHandler a = this.isEmailExistCompleted;
                IsEmailExistCompletedEventHandler b;
                do {
                    b = a;
                    IsEmailExistCompletedEventHandler c = (IsEmailExistCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.isEmailExistCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            // On an empty event the field is null and Remove(null, value) returns null. The swap
            // writes null over null and succeeds, so unsubscribing a handler that was never added
            // does nothing and throws nothing.
            remove {
                IsEmailExistCompletedEventHandler a = this.isEmailExistCompleted;
                IsEmailExistCompletedEventHandler b;
                do {
                    b = a;
                    IsEmailExistCompletedEventHandler c = (IsEmailExistCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.isEmailExistCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetEmailDetailInfoCompletedEventHandler GetEmailDetailInfoCompleted {
            add {
                GetEmailDetailInfoCompletedEventHandler a = this.getEmailDetailInfoCompleted;
                GetEmailDetailInfoCompletedEventHandler b;
                do {
                    b = a;
                    // When value is itself a multicast delegate, Combine appends its whole
                    // invocation list in order, so one add can subscribe several handlers.
                    // Example: with the field holding x and value being y+z, the new list is x, y,
                    // z.
                    GetEmailDetailInfoCompletedEventHandler c = (GetEmailDetailInfoCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getEmailDetailInfoCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetEmailDetailInfoCompletedEventHandler a = this.getEmailDetailInfoCompleted;
                GetEmailDetailInfoCompletedEventHandler b;
                do {
                    b = a;
                    // Removing a multicast value matches only when its handlers appear in the list
                    // as one contiguous run in the same order. Example: x, y, z minus x+z stays x,
                    // y, z, while x, y, z minus y+z leaves x.
                    GetEmailDetailInfoCompletedEventHandler c = (GetEmailDetailInfoCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getEmailDetailInfoCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetFourSquareUserDetailsCompletedEventHandler GetFourSquareUserDetailsCompleted {
            add {
                GetFourSquareUserDetailsCompletedEventHandler a = this.getFourSquareUserDetailsCompleted;
                GetFourSquareUserDetailsCompletedEventHandler b;
                do {
                    b = a;
                    // The cast back to the handler type cannot fail, because Combine returns a
                    // delegate of its operands' type. It throws only for mismatched types, which
                    // the typed field and typed value rule out.
                    GetFourSquareUserDetailsCompletedEventHandler c = (GetFourSquareUserDetailsCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareUserDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetFourSquareUserDetailsCompletedEventHandler a = this.getFourSquareUserDetailsCompleted;
                GetFourSquareUserDetailsCompletedEventHandler b;
                do {
                    b = a;
                    // Remove builds a new delegate and never alters b. Code that copied the
                    // earlier field value keeps the full old list, and only reads of the field
                    // made after the swap see the shorter one.
                    GetFourSquareUserDetailsCompletedEventHandler c = (GetFourSquareUserDetailsCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareUserDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetFourSquareVenuesPhotosCompletedEventHandler GetFourSquareVenuesPhotosCompleted {
            add {
                GetFourSquareVenuesPhotosCompletedEventHandler a = this.getFourSquareVenuesPhotosCompleted;
                GetFourSquareVenuesPhotosCompletedEventHandler b;
                do {
                    b = a;
                    GetFourSquareVenuesPhotosCompletedEventHandler c = (GetFourSquareVenuesPhotosCompletedEventHandler)System.Delegate.Combine(b, value);
                    // When this loop is adapted for another event, the initial read and the
                    // CompareExchange target must name the same field. The comparison only means
                    // something if the swap checks the field that b was read from.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareVenuesPhotosCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetFourSquareVenuesPhotosCompletedEventHandler a = this.getFourSquareVenuesPhotosCompleted;
                GetFourSquareVenuesPhotosCompletedEventHandler b;
                do {
                    b = a;
                    // Passing null as value leaves b as it was, so the loop writes the identical
                    // reference back and exits on its first pass.
                    GetFourSquareVenuesPhotosCompletedEventHandler c = (GetFourSquareVenuesPhotosCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareVenuesPhotosCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetFourSquareVenuesFeedbackCompletedEventHandler GetFourSquareVenuesFeedbackCompleted {
            add {
                // A plain read is enough here. If it sees an out-of-date list, the swap below
                // fails and returns the current list, and the next pass works from that.
                GetFourSquareVenuesFeedbackCompletedEventHandler a = this.getFourSquareVenuesFeedbackCompleted;
                GetFourSquareVenuesFeedbackCompletedEventHandler b;
                do {
                    b = a;
                    GetFourSquareVenuesFeedbackCompletedEventHandler c = (GetFourSquareVenuesFeedbackCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareVenuesFeedbackCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetFourSquareVenuesFeedbackCompletedEventHandler a = this.getFourSquareVenuesFeedbackCompleted;
                GetFourSquareVenuesFeedbackCompletedEventHandler b;
                do {
                    b = a;
                    // Remaining handlers keep their relative order. Example: with x, y, z
                    // subscribed, removing y leaves x, z, still invoked x before z.
                    GetFourSquareVenuesFeedbackCompletedEventHandler c = (GetFourSquareVenuesFeedbackCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareVenuesFeedbackCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetFourSquareVenuesDetailsCompletedEventHandler GetFourSquareVenuesDetailsCompleted {
            add {
                GetFourSquareVenuesDetailsCompletedEventHandler a = this.getFourSquareVenuesDetailsCompleted;
                GetFourSquareVenuesDetailsCompletedEventHandler b;
                do {
                    b = a;
                    // Each pass allocates a fresh combined delegate when both b and value are
                    // non-null. A pass whose swap fails just drops it, and the next pass combines
                    // again onto the newer list.
                    GetFourSquareVenuesDetailsCompletedEventHandler c = (GetFourSquareVenuesDetailsCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareVenuesDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            // Like every remove accessor in this file, this one reports nothing back. The caller
            // cannot tell whether the handler was found, since an absent handler just yields an
            // unchanged list.
            remove {
                GetFourSquareVenuesDetailsCompletedEventHandler a = this.getFourSquareVenuesDetailsCompleted;
                GetFourSquareVenuesDetailsCompletedEventHandler b;
                do {
                    b = a;
                    GetFourSquareVenuesDetailsCompletedEventHandler c = (GetFourSquareVenuesDetailsCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFourSquareVenuesDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetTwiterUserDetailsExCompletedEventHandler GetTwiterUserDetailsExCompleted {
            add {
                GetTwiterUserDetailsExCompletedEventHandler a = this.getTwiterUserDetailsExCompleted;
                GetTwiterUserDetailsExCompletedEventHandler b;
                do {
                    b = a;
                    // Handlers run in the order in which their swaps succeeded, which need not
                    // match the order in which threads called add.
                    GetTwiterUserDetailsExCompletedEventHandler c = (GetTwiterUserDetailsExCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTwiterUserDetailsExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetTwiterUserDetailsExCompletedEventHandler a = this.getTwiterUserDetailsExCompleted;
                GetTwiterUserDetailsExCompletedEventHandler b;
                do {
                    b = a;
                    // A handler matches for removal when it has the same method and the same
                    // target object. A newly created delegate for the same instance method on the
                    // same object therefore removes the earlier subscription.
                    GetTwiterUserDetailsExCompletedEventHandler c = (GetTwiterUserDetailsExCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTwiterUserDetailsExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetKuwaitMortaitiesDetailsCompletedEventHandler GetKuwaitMortaitiesDetailsCompleted {
            add {
                GetKuwaitMortaitiesDetailsCompletedEventHandler a = this.getKuwaitMortaitiesDetailsCompleted;
                GetKuwaitMortaitiesDetailsCompletedEventHandler b;
                do {
                    b = a;
                    GetKuwaitMortaitiesDetailsCompletedEventHandler c = (GetKuwaitMortaitiesDetailsCompletedEventHandler)System.Delegate.Combine(b, value);
                    // Interlocked.CompareExchange acts as a full memory barrier, so the combined
                    // delegate is fully built before other threads can see it in the field.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getKuwaitMortaitiesDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetKuwaitMortaitiesDetailsCompletedEventHandler a = this.getKuwaitMortaitiesDetailsCompleted;
                GetKuwaitMortaitiesDetailsCompletedEventHandler b;
                do {
                    b = a;
                    // Two threads removing different handlers at once both succeed. Example: with
                    // x, y, z stored, one thread builds x, z and the other builds y, z. Whichever
                    // swaps second fails, rereads the winner's list, removes from it, and leaves
                    // z.
                    GetKuwaitMortaitiesDetailsCompletedEventHandler c = (GetKuwaitMortaitiesDetailsCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getKuwaitMortaitiesDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetUSTreasuryDetailsCompletedEventHandler GetUSTreasuryDetailsCompleted {
            add {
                GetUSTreasuryDetailsCompletedEventHandler a = this.getUSTreasuryDetailsCompleted;
                GetUSTreasuryDetailsCompletedEventHandler b;
                do {
                    b = a;
                    GetUSTreasuryDetailsCompletedEventHandler c = (GetUSTreasuryDetailsCompletedEventHandler)System.Delegate.Combine(b, value);
                    // Example of an add racing a remove: with x stored, one thread adds y while
                    // another removes x. If the removal swaps first, the field becomes null, the
                    // add's swap fails, and its retry combines null with y, giving y.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getUSTreasuryDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetUSTreasuryDetailsCompletedEventHandler a = this.getUSTreasuryDetailsCompleted;
                GetUSTreasuryDetailsCompletedEventHandler b;
                do {
                    b = a;
                    GetUSTreasuryDetailsCompletedEventHandler c = (GetUSTreasuryDetailsCompletedEventHandler)System.Delegate.Remove(b, value);
                    // If the add in that race swaps first, the field holds x, y. The removal's
                    // swap fails and its retry removes x from x, y, leaving y, the same end state
                    // as the other ordering.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getUSTreasuryDetailsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event ACL_EncryptDataCompletedEventHandler ACL_EncryptDataCompleted {
            // In C#, += on this event runs this accessor and -= runs the remove accessor below.
            // Both work only on this event's field.
            add {
                ACL_EncryptDataCompletedEventHandler a = this.acl_EncryptDataCompleted;
                ACL_EncryptDataCompletedEventHandler b;
                do {
                    b = a;
                    ACL_EncryptDataCompletedEventHandler c = (ACL_EncryptDataCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.acl_EncryptDataCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                ACL_EncryptDataCompletedEventHandler a = this.acl_EncryptDataCompleted;
                ACL_EncryptDataCompletedEventHandler b;
                do {
                    b = a;
                    ACL_EncryptDataCompletedEventHandler c = (ACL_EncryptDataCompletedEventHandler)System.Delegate.Remove(b, value);
                    // Once this swap installs null, a later add starts again from an empty list,
                    // because Combine with a null first operand returns the new handler alone.
                    a = System.Threading.Interlocked.CompareExchange(ref this.acl_EncryptDataCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetDistibutedServiceURLCompletedEventHandler GetDistibutedServiceURLCompleted {
            add {
                GetDistibutedServiceURLCompletedEventHandler a = this.getDistibutedServiceURLCompleted;
                GetDistibutedServiceURLCompletedEventHandler b;
                do {
                    b = a;
                    // Two separately written lambdas are different methods even with identical
                    // bodies, so Remove will not match one against the other. To unsubscribe
                    // later, the caller must keep the delegate instance it added.
                    GetDistibutedServiceURLCompletedEventHandler c = (GetDistibutedServiceURLCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getDistibutedServiceURLCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetDistibutedServiceURLCompletedEventHandler a = this.getDistibutedServiceURLCompleted;
                GetDistibutedServiceURLCompletedEventHandler b;
                do {
                    b = a;
                    // For a static method handler the target is null, so removal matches on the
                    // method alone.
                    GetDistibutedServiceURLCompletedEventHandler c = (GetDistibutedServiceURLCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getDistibutedServiceURLCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetSitesListCompletedEventHandler GetSitesListCompleted {
            add {
                GetSitesListCompletedEventHandler a = this.getSitesListCompleted;
                GetSitesListCompletedEventHandler b;
                do {
                    b = a;
                    // If two threads subscribe the same handler at once, it is added twice. Both
                    // passes combine onto the list they see, and the losing thread's retry appends
                    // its copy to the winner's result.
                    GetSitesListCompletedEventHandler c = (GetSitesListCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getSitesListCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetSitesListCompletedEventHandler a = this.getSitesListCompleted;
                GetSitesListCompletedEventHandler b;
                do {
                    b = a;
                    // There is no retry limit. Under constant contention the loop keeps rebuilding
                    // from the newest list until its swap matches.
                    GetSitesListCompletedEventHandler c = (GetSitesListCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getSitesListCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetOnlineTweetsCompletedEventHandler GetOnlineTweetsCompleted {
            add {
                GetOnlineTweetsCompletedEventHandler a = this.getOnlineTweetsCompleted;
                GetOnlineTweetsCompletedEventHandler b;
                do {
                    b = a;
                    GetOnlineTweetsCompletedEventHandler c = (GetOnlineTweetsCompletedEventHandler)System.Delegate.Combine(b, value);
                    // Example with three threads adding x, y, z to an empty event at once: each
                    // round one swap wins and the others retry on its result. The final list holds
                    // all three in one of six orders, and no handler is lost.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOnlineTweetsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetOnlineTweetsCompletedEventHandler a = this.getOnlineTweetsCompleted;
                GetOnlineTweetsCompletedEventHandler b;
                do {
                    b = a;
                    GetOnlineTweetsCompletedEventHandler c = (GetOnlineTweetsCompletedEventHandler)System.Delegate.Remove(b, value);
                    // If value was subscribed only to some other event, Remove finds nothing here
                    // and returns b, because each event's accessors look only at their own field.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOnlineTweetsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetOfflineTweetsCompletedEventHandler GetOfflineTweetsCompleted {
            add {
                GetOfflineTweetsCompletedEventHandler a = this.getOfflineTweetsCompleted;
                GetOfflineTweetsCompletedEventHandler b;
                do {
                    b = a;
                    // Combining onto the snapshot b, not a fresh read of the field, keeps c
                    // consistent with the exact list the swap compares against.
                    GetOfflineTweetsCompletedEventHandler c = (GetOfflineTweetsCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOfflineTweetsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetOfflineTweetsCompletedEventHandler a = this.getOfflineTweetsCompleted;
                GetOfflineTweetsCompletedEventHandler b;
                do {
                    b = a;
                    // Removing with the same delegate instance that was added always matches,
                    // because an instance always equals itself.
                    GetOfflineTweetsCompletedEventHandler c = (GetOfflineTweetsCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOfflineTweetsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetOnlineTweetsExCompletedEventHandler GetOnlineTweetsExCompleted {
            add {
                GetOnlineTweetsExCompletedEventHandler a = this.getOnlineTweetsExCompleted;
                GetOnlineTweetsExCompletedEventHandler b;
                do {
                    b = a;
                    GetOnlineTweetsExCompletedEventHandler c = (GetOnlineTweetsExCompletedEventHandler)System.Delegate.Combine(b, value);
                    // The generic CompareExchange overload used here takes the field by reference,
                    // which is why each event's list is stored in a field and not a property.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOnlineTweetsExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetOnlineTweetsExCompletedEventHandler a = this.getOnlineTweetsExCompleted;
                GetOnlineTweetsExCompletedEventHandler b;
                do {
                    b = a;
                    // An event with no subscribers is stored as null, not as an empty delegate, so
                    // any code that reads this field has to allow for null.
                    GetOnlineTweetsExCompletedEventHandler c = (GetOnlineTweetsExCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOnlineTweetsExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetTweetStatisticsCompletedEventHandler GetTweetStatisticsCompleted {
            add {
                GetTweetStatisticsCompletedEventHandler a = this.getTweetStatisticsCompleted;
                GetTweetStatisticsCompletedEventHandler b;
                do {
                    b = a;
                    // With both value and b null, Combine returns null. The swap then writes null
                    // over null and the event stays empty.
                    GetTweetStatisticsCompletedEventHandler c = (GetTweetStatisticsCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTweetStatisticsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetTweetStatisticsCompletedEventHandler a = this.getTweetStatisticsCompleted;
                GetTweetStatisticsCompletedEventHandler b;
                do {
                    b = a;
                    // Example: with x, y subscribed once each, removing y leaves just x, and no
                    // copy of y remains.
                    GetTweetStatisticsCompletedEventHandler c = (GetTweetStatisticsCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTweetStatisticsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetTweetsWithEntitiesCompletedEventHandler GetTweetsWithEntitiesCompleted {
            add {
                GetTweetsWithEntitiesCompletedEventHandler a = this.getTweetsWithEntitiesCompleted;
                GetTweetsWithEntitiesCompletedEventHandler b;
                do {
                    b = a;
                    // Example: with 4 handlers stored, adding a multicast value of 2 handlers
                    // gives a list of 6 entries, the stored four first.
                    GetTweetsWithEntitiesCompletedEventHandler c = (GetTweetsWithEntitiesCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTweetsWithEntitiesCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetTweetsWithEntitiesCompletedEventHandler a = this.getTweetsWithEntitiesCompleted;
                GetTweetsWithEntitiesCompletedEventHandler b;
                do {
                    b = a;
                    // Example: in a list of 5 entries where h sits at positions 2 and 4, removing
                    // h drops the entry at position 4 and leaves 4 entries.
                    GetTweetsWithEntitiesCompletedEventHandler c = (GetTweetsWithEntitiesCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTweetsWithEntitiesCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event TwitterKeywordSearchCompletedEventHandler TwitterKeywordSearchCompleted {
            add {
                TwitterKeywordSearchCompletedEventHandler a = this.twitterKeywordSearchCompleted;
                TwitterKeywordSearchCompletedEventHandler b;
                do {
                    b = a;
                    // Combine builds a new invocation list for each pass, so the work per pass
                    // grows with the number of subscribed handlers.
                    TwitterKeywordSearchCompletedEventHandler c = (TwitterKeywordSearchCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.twitterKeywordSearchCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                TwitterKeywordSearchCompletedEventHandler a = this.twitterKeywordSearchCompleted;
                TwitterKeywordSearchCompletedEventHandler b;
                do {
                    b = a;
                    // Remove likewise copies the surviving entries into a new delegate, so
                    // removing from n handlers costs work in proportion to n on each pass.
                    TwitterKeywordSearchCompletedEventHandler c = (TwitterKeywordSearchCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.twitterKeywordSearchCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event TwitterKeywordSearchExCompletedEventHandler TwitterKeywordSearchExCompleted {
            add {
                TwitterKeywordSearchExCompletedEventHandler a = this.twitterKeywordSearchExCompleted;
                TwitterKeywordSearchExCompletedEventHandler b;
                do {
                    b = a;
                    TwitterKeywordSearchExCompletedEventHandler c = (TwitterKeywordSearchExCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.twitterKeywordSearchExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                TwitterKeywordSearchExCompletedEventHandler a = this.twitterKeywordSearchExCompleted;
                TwitterKeywordSearchExCompletedEventHandler b;
                do {
                    b = a;
                    // Example: the field holds x, y and this thread removes y while another thread
                    // adds z and wins, giving x, y, z. The retry removes y from that list, leaving
                    // x, z.
                    TwitterKeywordSearchExCompletedEventHandler c = (TwitterKeywordSearchExCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.twitterKeywordSearchExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetTwitterUserMentionsCompletedEventHandler GetTwitterUserMentionsCompleted {
            add {
                GetTwitterUserMentionsCompletedEventHandler a = this.getTwitterUserMentionsCompleted;
                GetTwitterUserMentionsCompletedEventHandler b;
                do {
                    b = a;
                    // Combine stores the handler's method and target object, so an instance-method
                    // handler keeps its target reachable for as long as it stays subscribed.
                    GetTwitterUserMentionsCompletedEventHandler c = (GetTwitterUserMentionsCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTwitterUserMentionsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetTwitterUserMentionsCompletedEventHandler a = this.getTwitterUserMentionsCompleted;
                GetTwitterUserMentionsCompletedEventHandler b;
                do {
                    b = a;
                    // Removing the handler takes that reference to its target out of this event's
                    // list.
                    GetTwitterUserMentionsCompletedEventHandler c = (GetTwitterUserMentionsCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTwitterUserMentionsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetTwitterUserMentionsExCompletedEventHandler GetTwitterUserMentionsExCompleted {
            add {
                GetTwitterUserMentionsExCompletedEventHandler a = this.getTwitterUserMentionsExCompleted;
                GetTwitterUserMentionsExCompletedEventHandler b;
                do {
                    b = a;
                    // If the field is replaced and then set back to the very same instance between
                    // the read and the swap, the swap still succeeds. The result is correct,
                    // because the list being replaced is exactly the one c was built from.
                    GetTwitterUserMentionsExCompletedEventHandler c = (GetTwitterUserMentionsExCompletedEventHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTwitterUserMentionsExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetTwitterUserMentionsExCompletedEventHandler a = this.getTwitterUserMentionsExCompleted;
                GetTwitterUserMentionsExCompletedEventHandler b;
                do {
                    b = a;
                    // Example of that case: x is stored and this thread reads it. Another thread
                    // removes x, leaving null, then adds x again, and Combine(null, x) returns
                    // that same x instance, so this swap matches and proceeds.
                    GetTwitterUserMentionsExCompletedEventHandler c = (GetTwitterUserMentionsExCompletedEventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.getTwitterUserMentionsExCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetOnlineFacebookPostsCompletedEventHandler GetOnlineFacebookPostsCompleted {
            add {
                GetOnlineFacebookPostsCompletedEventHandler a = this.getOnlineFacebookPostsCompleted;
                GetOnlineFacebookPostsCompletedEventHandler b;
                do {
                    b = a;
                    GetOnlineFacebookPostsCompletedEventHandler c = (GetOnlineFacebookPostsCompletedEventHandler)System.Delegate.Combine(b, value);
                    // The swap's return value goes into a before the loop test, so the test
                    // compares what the field held with what this pass expected.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOnlineFacebookPostsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetOnlineFacebookPostsCompletedEventHandler a = this.getOnlineFacebookPostsCompleted;
                GetOnlineFacebookPostsCompletedEventHandler b;
                do {
                    b = a;
                    GetOnlineFacebookPostsCompletedEventHandler c = (GetOnlineFacebookPostsCompletedEventHandler)System.Delegate.Remove(b, value);
                    // Removing from an event whose field another thread has just set to null
                    // returns null again, and the swap succeeds at once.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getOnlineFacebookPostsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event GetFacebookGroupPostsCompletedEventHandler GetFacebookGroupPostsCompleted {
            add {
                GetFacebookGroupPostsCompletedEventHandler a = this.getFacebookGroupPostsCompleted;
                GetFacebookGroupPostsCompletedEventHandler b;
                do {
                    b = a;
                    GetFacebookGroupPostsCompletedEventHandler c = (GetFacebookGroupPostsCompletedEventHandler)System.Delegate.Combine(b, value);
                    // Example with no contention: the field holds x and value is y. Combine gives
                    // x, y, the swap returns x, a equals b, and the loop ends after one pass.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFacebookGroupPostsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                GetFacebookGroupPostsCompletedEventHandler a = this.getFacebookGroupPostsCompleted;
                GetFacebookGroupPostsCompletedEventHandler b;
                do {
                    b = a;
                    GetFacebookGroupPostsCompletedEventHandler c = (GetFacebookGroupPostsCompletedEventHandler)System.Delegate.Remove(b, value);
                    // Example with no contention: the field holds x, y and value is x. Remove
                    // gives y, the swap returns x, y, which is b, so the loop ends after one pass.
                    a = System.Threading.Interlocked.CompareExchange(ref this.getFacebookGroupPostsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
        
        /// <remarks/>
        public event RW_GetFacebookPostsCompletedEventHandler RW_GetFacebookPostsCompleted {
            add {
                RW_GetFacebookPostsCompletedEventHandler a = this.rw_GetFacebookPostsCompleted;
                RW_GetFacebookPostsCompletedEventHandler b;
                do {
                    b = a;
                    RW_GetFacebookPostsCompletedEventHandler c = (RW_GetFacebookPostsCompletedEventHandler)System.Delegate.Combine(b, value);
                    // Subscriptions here follow the same rules as every event in this file:
                    // duplicates are kept, order follows the successful swaps, and a null value
                    // changes nothing.
                    a = System.Threading.Interlocked.CompareExchange(ref this.rw_GetFacebookPostsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
            remove {
                RW_GetFacebookPostsCompletedEventHandler a = this.rw_GetFacebookPostsCompleted;
                RW_GetFacebookPostsCompletedEventHandler b;
                do {
                    b = a;
                    RW_GetFacebookPostsCompletedEventHandler c = (RW_GetFacebookPostsCompletedEventHandler)System.Delegate.Remove(b, value);
                    // After this swap succeeds, the field no longer references the old list
                    // object. That object stays alive only while other code still holds it.
                    a = System.Threading.Interlocked.CompareExchange(ref this.rw_GetFacebookPostsCompleted, c, b);
                }
                while ((object)a != (object)b);
            }
        }
    }
}
