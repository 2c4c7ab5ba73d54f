/*
 * Stand-in replacing the native dmICU.Dll (src/dmICUWrapper.cs), for this project's build on
 * Linux/Mono. It collates through the system ICU library (Debian libicu-dev): compare() orders two
 * UTF-16 strings with an ICU collator, SetRegionalSettings() reopens that collator for a locale.
 */
#include <pthread.h>
#include <stdint.h>
#include <unicode/ucol.h>

static pthread_mutex_t p_lock = PTHREAD_MUTEX_INITIALIZER;
static UCollator *p_collator = NULL;

/* Opens the collator for locale, falling back to the root collation; call with p_lock held. */
static void open_collator(const char *locale)
{
    UErrorCode status = U_ZERO_ERROR;
    UCollator *c = ucol_open(locale, &status);
    if (U_FAILURE(status))
    {
        status = U_ZERO_ERROR;
        c = ucol_open("root", &status);
        if (U_FAILURE(status))
        {
            return;
        }
    }
    if (p_collator != NULL)
    {
        ucol_close(p_collator);
    }
    p_collator = c;
}

/* Negative, 0 or positive as string1 sorts before, with or after string2. */
int32_t compare(const UChar *string1, const UChar *string2)
{
    static const UChar empty[1] = { 0 };
    UCollationResult r = UCOL_EQUAL;
    pthread_mutex_lock(&p_lock);
    if (p_collator == NULL)
    {
        open_collator("root");
    }
    if (p_collator != NULL)
    {
        r = ucol_strcoll(p_collator, string1 ? string1 : empty, -1, string2 ? string2 : empty, -1);
    }
    pthread_mutex_unlock(&p_lock);
    return (int32_t)r;
}

/* Uses the collation of locale (e.g. "en_US", as the server names it) from now on. 0 = done. */
int32_t SetRegionalSettings(const char *locale)
{
    int32_t ret;
    if (locale == NULL || locale[0] == '\0')
    {
        return -1;
    }
    pthread_mutex_lock(&p_lock);
    open_collator(locale);
    ret = (p_collator != NULL) ? 0 : -1;
    pthread_mutex_unlock(&p_lock);
    return ret;
}
