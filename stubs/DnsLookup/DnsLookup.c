/*
 * Stand-in for DnsLookup.dll, built from stubs/ (see README): the mail exchanger look-up the
 * email plug-in imports, over the system resolver.
 *
 * GetMXDetail writes the domain's lowest-preference mail exchanger into server (a buffer of
 * 256 characters) and returns true, or returns false when the domain has none.
 */
#include <string.h>
#include <netinet/in.h>
#include <arpa/nameser.h>
#include <resolv.h>

int GetMXDetail(char *server, const char *domain)
{
    unsigned char answer[NS_PACKETSZ * 16];
    char name[NS_MAXDNAME];
    ns_msg msg;
    ns_rr rr;
    int best = -1;
    int len = res_query(domain, ns_c_in, ns_t_mx, answer, sizeof answer);

    if (len < 0 || ns_initparse(answer, len, &msg) < 0)
        return 0;
    for (int i = 0; i < ns_msg_count(msg, ns_s_an); i++) {
        if (ns_parserr(&msg, ns_s_an, i, &rr) < 0 || ns_rr_type(rr) != ns_t_mx)
            continue;
        int preference = ns_get16(ns_rr_rdata(rr));
        if (dn_expand(ns_msg_base(msg), ns_msg_end(msg), ns_rr_rdata(rr) + 2, name, sizeof name) < 0)
            continue;
        if (best < 0 || preference < best) {
            best = preference;
            strncpy(server, name, 255);
            server[255] = '\0';
        }
    }
    return best >= 0;
}
