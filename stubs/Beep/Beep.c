/*
 * Stand-in for the PC speaker's Beep in kernel32.dll, which Mono does not have (see README);
 * ELUSBRT.exe.config maps the program's import of it here. It rings the terminal bell and, like
 * the real one, returns once the tone's duration has passed.
 */
#include <stdio.h>
#include <unistd.h>

int Beep(unsigned int frequency, unsigned int duration)
{
    (void)frequency;
    fputc('\a', stderr);
    fflush(stderr);
    usleep(duration * 1000);
    return 1;
}
